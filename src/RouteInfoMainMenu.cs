/*
 * Holds a list of cities; the copy constructor fills a fresh list, so adding or removing cities in
 * the copy leaves the source list unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RouteInfoMainMenu
{
    public List<CityClass> cities = new List<CityClass>();

    public RouteInfoMainMenu()
    {
        cities.Clear();
    }

    public RouteInfoMainMenu(RouteInfoMainMenu _clone)
    {
        cities = new List<CityClass>();
        for (int i = 0; i < _clone.cities.Count; i++)
        {
            cities.Add(_clone.cities[i]);
        }
    }
}
