/*
 * Component grouping RouteClass entries with a list of city GameObjects.
 */
using System.Collections.Generic;
using UnityEngine;
public class Routeinfo : MonoBehaviour
{


    public RouteClass[] routeClass;

    public List<GameObject> cities = new List<GameObject>();


}
