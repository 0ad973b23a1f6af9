/*
 * Holds a waypoint's next and previous linked points plus two direction flags.
 */
using UnityEngine;

public class PathPoint : MonoBehaviour
{
	public GameObject[] Wpnext;
	public GameObject[] Wpprev;

	public bool LeftDir = false;
	public bool RightDir = false;

}
