/*
 * A spawn point for one wandering vehicle, registered with AllRovers and updated only when its
 * turn comes. With no vehicle, and the parent Yard allowing spawns, it spawns one when the player
 * is at a middle distance and no existing vehicle is close. With a vehicle, it steers it using the
 * Yard's check and then updates it.
 */
using UnityEngine;

using System.Linq;
public class BotSpot : MonoBehaviour {

	private const float CHECK_DISTANCE_MIN = 30f;
	private const float CHECK_DISTANCE_MAX = 130f;
	private const float PRIVATE_ZONE = 4f;

	private Yard myBoss;
	public Rover myBaby;
	private Transform player;
	private Vector3 myPosition;
	private Vector3 babySpawnPosition;
	private bool hasSpawned;
	private float distToPlayer;

	void Awake () {

		myBoss = transform.parent.GetComponent<Yard>();
		myPosition = transform.position;
		// Vehicles appear 1 unit above the spot.
		babySpawnPosition = new Vector3(myPosition.x, myPosition.y + 1f, myPosition.z);
		AllRovers.Instance.Subscription(this);


	}

	public void SpotUpdate() {
			
		if (myBaby == null && myBoss.allowedSpawn) {
		
			if (player == null) {
		
				// The player transform is looked up on first use and then cached.
				player = Train.Instance.trainCar.TrainObj.transform;
			}

			float real = Vector3.Distance(myPosition, player.position);
			// Only between 30 and 130 units, both excluded. A player at 50 units passes; one at 20
			// or 130 does not.
			if (real > CHECK_DISTANCE_MIN && real < CHECK_DISTANCE_MAX) {
				float distToOtherRover;
				try {

					// Finds the nearest direct child of the AllRovers object. Any child within 4
					// units blocks spawning here.
					distToOtherRover = AllRovers.Instance.transform.Cast<Transform>()
						.Min(tr => {
						
						return Vector3.Distance(myPosition, tr.position);
					});
				} catch (System.InvalidOperationException) {
					// Min throws on an empty sequence. With no children, the distance is set just
					// above the limit so spawning goes ahead.
					distToOtherRover = PRIVATE_ZONE + 1f;

				}

				if (distToOtherRover > PRIVATE_ZONE) {

					myBaby = AllRovers.Instance.GetRandomRover (babySpawnPosition);
					myBaby.mother = this;
					NotifyBoss (false);
				}
			}
		} else if (myBaby != null) {
			myBaby.ChangeTargetIfClose (myBoss.CheckRelativeRovers (myBaby.transform));
			myBaby.RoverUpdate ();
		}
	}

	private void NotifyBoss(bool aboutDeath)
	{
		if (aboutDeath)
			myBoss.RoverDied();
		else
			myBoss.RoverBorn();
	}

	public Transform GuideBaby(Transform oldTarget = null, bool achieved = true)
	{
		return myBoss.GiveRoverNewTarget(myBaby.transform, oldTarget, achieved);
	}

	/// <summary>
	/// Returns the vehicle to the pool and tells the Yard through RoverDied.
	/// </summary>
	public void KillBaby()
	{
		AllRovers.Instance.UtilizeRover(myBaby);
		myBaby = new Rover();
		NotifyBoss(true);
	}
}
