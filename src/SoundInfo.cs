/*
 * Component holding an array of SoundClass entries.
 */
using UnityEngine;

public class SoundInfo : MonoBehaviour
{
    public SoundClass[] soundClass;
}
