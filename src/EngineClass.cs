/*
 * Component holding one engine's job and motive types, display values, top speed and description.
 */
using System.Xml.Serialization;
using UnityEngine;


public class EngineClass  : MonoBehaviour
{
    public JobType jobType;
    public MotiveType motiveType;

    public string speedValue;
    public string powerValue;
    public string serviceValue;
    public string operatorValue;

    public string nameValue;
    public string jobValue;

    public int maxspeed;
    public string description;
}
