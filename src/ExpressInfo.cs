/*
 * Component holding an array of ExpressClass entries.
 */
using UnityEngine;

public class ExpressInfo : MonoBehaviour
{

    public ExpressClass[] expressClass;
}
