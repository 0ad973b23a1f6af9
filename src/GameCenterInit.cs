/*
 * A component with an empty Awake, so attaching it has no effect.
 */
using UnityEngine;

public class GameCenterInit : MonoBehaviour {

	void Awake () {
	}
	

}
