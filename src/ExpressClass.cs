/*
 * Component describing an express: its name, engine and coach ids, coach count and type.
 */
using System.Xml.Serialization;
using UnityEngine;


public class ExpressClass:MonoBehaviour
{
    public string name;
   
    public int engine_id;
    public int coach_id;
    public int num_of_coaches;
 
    public ExpressType type;
}
