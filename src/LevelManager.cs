/*
 * Holds an inspector-set array of sublevel objects; Start and Update do nothing.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public GameObject[] sublevels;
}
