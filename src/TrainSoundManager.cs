/*
 * Mixes a train's audio from its public speed, throttle and braking fields. Start takes the engine
 * and horn sources from an EngineSoundInfo found under the sibling EnginePower(Clone) object and
 * reparents that object here. Each frame, six track loops each cover a speed band: inside its band
 * a loop's pitch and volume follow where the speed sits in the band, and outside it the loop fades
 * out. Mute fades all six loops quickly and sets the seventh to full volume. HornManager only
 * holds horn sources.
 */
using UnityEngine;
using System.Collections;

public class HornManager : MonoBehaviour
{
    public AudioSource[] hornSounds;
}

public class TrainSoundManager : MonoBehaviour
{
    public float speed;
    public float throttle;
    public float braking;
    public bool isStation;
    public bool isMute;

    //initial track sounds
    public AudioSource[] TrackSounds;
    /// <summary>
    /// Speed bands per track loop: loop i plays only while min[i] &lt; speed &lt; max[i], and the
    /// bands overlap.
    /// </summary>
    float[] min = { 0.01f, 0.01f, 0.2f, 0.35f, 0.6f, 0.6f };
    float[] max = { 0.3f, 0.15f, 0.4f, 0.8f, 0.9f, 1.0f };
    float[] min_pitch = { 0.38f, 0.6f, 0.8f, 0.9f, 0.6f, 0.8f };
    float[] max_pitch = { 1.45f, 1.2f, 1.15f, 1.38f, 1.4f, 1.1f };
    float[] volume_map = { 0.8f, 0.6f, 1.0f, 1.0f, 1.0f, 1.0f };

    public AudioSource engine;
    public AudioSource hornSound;
    public AudioSource brake_sound;
    public AudioSource SparkSound;
    public HornManager hornManger;
    void Start()
    {
        // If EngineSoundObject is absent, engineSoundInfo keeps whatever was assigned to it
        // before.
        if (transform.parent.transform.FindChild("EnginePower(Clone)").transform.FindChild("EngineSoundObject") != null)
        {
            engineSoundInfo =
                transform.parent.transform.FindChild("EnginePower(Clone)").transform.FindChild("EngineSoundObject").GetComponent<EngineSoundInfo>();
        }
        engineSoundInfo.transform.parent = transform;
        engineSoundInfo.transform.localPosition = Vector3.zero;
        engine = engineSoundInfo.engineClip;
        hornSound = engineSoundInfo.hornClip;
    }

    public EngineSoundInfo engineSoundInfo;
    void Update()
    {
        if (!isMute)
        {
            for (int i = 0; i < 6; i++)
            {
                if (speed > min[i] && speed < max[i])
                {
                    // E.g. speed 0.3 in loop 2 (band 0.2–0.4): percent 0.5, pitch 0.8 + 0.5 × 0.35
                    // = 0.975, volume (1 − |0.167 − 0.1|) × 1.0 ≈ 0.93.
                    TrackSounds[i].pitch = getValue(getPercent(speed, min[i], max[i]), min_pitch[i], max_pitch[i]);
                    TrackSounds[i].volume = (1.0f - Mathf.Abs(getPercent(speed, min[i], max[i]) / 3.0f - 0.1f)) * volume_map[i];
                }
                else
                    TrackSounds[i].volume -= Time.deltaTime / 4.0f;

            }
            engine.volume = engineSoundInfo.min_volume + throttle * engineSoundInfo.volume_factor / 3.0f;
            engine.pitch = engineSoundInfo.min_pitch + throttle * engineSoundInfo.pitch_factor * 0.05f;
            if (speed > 0.01f)
                brake_sound.volume = braking / 40f;
            else
                brake_sound.volume = 0f;
        }
        else
        {
            for (int i = 0; i < 6; i++)
                TrackSounds[i].volume -= Time.deltaTime * 4;
            TrackSounds[6].volume = 1f;
        }
    }
    public void AIsoundHorn() 
    {
        StartCoroutine(aiHorn());
    }
    IEnumerator aiHorn() 
    {
        soundHorn();
        yield return null;
    }

    public void soundHorn()
    {
        if (!hornSound.isPlaying)
            hornSound.Play();
    }

    public void stopHorn()
    {
        hornSound.Stop();
    }

    public float getPercent(float value, float min, float max)
    {
        return (value - min) / (max - min);
    }
    public float getValue(float percent, float min, float max)
    {
        return min + percent * (max - min);
    }
}
