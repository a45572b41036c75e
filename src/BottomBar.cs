/*
 * Holds scene references for a bottom bar: a selection object and a text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomBar : MonoBehaviour
{
	public GameObject select;

	public Text bottomBarText;
}
