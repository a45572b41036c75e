/*
 * Holds the top bar's back button object for menus to wire up.
 */
using UnityEngine;

public class TopBar : MonoBehaviour {

	public GameObject back;

}
