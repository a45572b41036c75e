/*
 * Component tagging an object with an id, a category and train ids.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetInfo : MonoBehaviour
{

    public int id;
    public category myCategory;
    public List<int> trainIDs = new List<int>();
}
