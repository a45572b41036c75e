using UnityEngine;

/**
 * Description: Stores the engine sound and horn sound of a player object, with the pitch and volume settings
 * used to operate on them.
 * 
 * **/
public class EngineSoundInfo : MonoBehaviour
{
    public AudioSource engineClip; public AudioSource hornClip;
    /// <summary>
    /// Minimum pitch and volume values paired with factors that scale the engine and horn sounds.
    /// </summary>
    public float min_pitch = 0.9f; public float min_volume = 0.2f; public float pitch_factor = 1f; public float volume_factor = 1f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
