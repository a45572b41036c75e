/*
 * An empty MonoBehaviour with no fields or methods; it only defines a component type.
 */
using UnityEngine;

public class BaseData : MonoBehaviour
{
}
