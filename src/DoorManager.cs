/*
 * A trigger zone calls its parent door's Trigger and queues that door, and the door that has
 * waited longest in the queue is triggered again once the queue holds three. Instance finds the
 * scene's DoorManager on first access.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoorManager : MonoBehaviour {
    private static DoorManager _instance;
    Queue<StationDoor> activeDoors;

    public static DoorManager Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<DoorManager>();
            }

            return _instance;
        }
    }

    void Awake() {
        // TrainTrigger needs this queue, so it must not run before Awake.
        activeDoors = new Queue<StationDoor>();
    }

    public void TrainTrigger(GameObject trigger) {
        var station = trigger.GetComponentInParent<StationDoor>();
        if (station == null) {
            Debug.LogError("Триггер не знает про свои ворота!");
            return;
        }

        // A door still in the queue is skipped rather than triggered twice.
        if (activeDoors.Contains(station))
            return;
        station.Trigger();
        activeDoors.Enqueue(station);

        // With A and B queued, C entering gives A, B, C, so A is dequeued and B, C remain.
        if (activeDoors.Count > 2) {
            var old = activeDoors.Dequeue();
            old.Trigger();
        }
    }
}
