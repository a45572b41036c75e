/*
 * Inspector-set integers for stations, tier, weather and time, without behaviour.
 */
using UnityEngine;

public class LevelItem : MonoBehaviour
{
	public int[] stations;

	public int tier;

	public int weather;

	public int time;
}
