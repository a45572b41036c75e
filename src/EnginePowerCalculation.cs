using UnityEngine;

public class EnginePowerCalculation : MonoBehaviour {

    public AnimationCurve power_curve;
    public int top_speed;
    public int max_power;
    public static float lever_factor;

	// Use this for initialization
	void Start () {
	}

    /* velocity relationship with power F=m*a
     * V=V0+a*t
     * W=m*V^2/2
     * V^2=V0^2+2*a*S
     * 
     * http://physics.stackexchange.com/questions/66490/why-is-power-dependent-on-velocity
     * P=m*v*a
     */

    // Update is called once per frame
    void Update () {	
	}

    public float calculateSpeed(float current_speed, float throtle_percentage)
    {
        // The curve is sampled at current_speed/top_speed, so top_speed must be non-zero; at top
        // speed the curve is read at 1.
        float required_power = power_curve.Evaluate(current_speed/top_speed)*max_power;
        // Truncating to int drops fractional power, so a small throttle on a low curve value gives
        // zero acceleration.
        required_power = (int)(required_power*throtle_percentage);
        int train_mass = 5;

        // v = v0 + a*t
        current_speed = current_speed + required_power * Time.deltaTime *0.01f;
        lever_factor = throtle_percentage;
        float a = train_mass * current_speed + 1;
        return current_speed;
    }


}
