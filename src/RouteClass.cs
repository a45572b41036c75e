/*
 * CityClass records a station's direction, ids, routes, availability and AI spawn flag, and links
 * to previous and next cities to form a graph. RouteClass holds a route's name and description.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;


public class CityClass : MonoBehaviour
{
    public int direction;
    public int stationid;
    public int routeid;
    public List<int> route_id = new List<int>();
    public bool isAvailable;

    public List<CityClass> previous_cities = new List<CityClass>();
    public List<CityClass> next_cities = new List<CityClass>();
    public bool isAISpawn = true;
}

public class RouteClass : MonoBehaviour
{
    public string name;
    public string description;
}
