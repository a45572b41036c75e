/*
 * Component exposing a reference to an EngineInfo component.
 */
using UnityEngine;



public class GameInfo : MonoBehaviour
{
    public EngineInfo engineInfo;

}
