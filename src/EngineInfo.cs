/*
 * Component holding the EngineClass entries for a set of engines.
 */
using UnityEngine;

public class EngineInfo : MonoBehaviour
{

    public EngineClass[] engineClass;
}
