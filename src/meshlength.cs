/*
 * Records the renderer's world-space bounds width along x once, at start.
 */
using UnityEngine;

public class meshlength : MonoBehaviour 
{
    public float mylength;
    void Start()
    {
        mylength = GetComponent<Renderer>().bounds.size.x;
    }
}
