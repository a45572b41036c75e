/*
 * Component pairing an engine id with engine and horn AudioSources and a description.
 */
using System.Xml.Serialization;
using UnityEngine;

public class SoundClass : MonoBehaviour
{
    public int engineID;

    public string description;
    public AudioSource engineClip;

    public AudioSource hornClip;
  
}
