/*
 * Keeps a fixed stock of disabled Rover instances, spread evenly over the prefabs in shuffled
 * order, and lends them out and takes them back. Awake fills the queue. MakeRover dequeues a
 * rover, reparents it under AllRovers and enables it. UtilizeRover resets its parent, position and
 * target and disables it before enqueuing it again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RoversPool : MonoBehaviour
{
    public GameObject[] roverPrefabs;

    private Queue<Rover> roverPool;

    private const int poolCapacity = 30;

    private void Awake()
    {
        roverPool = new Queue<Rover>(poolCapacity);

        // Integer division: with 30 slots and 4 prefabs each prefab gets 7, so 28 rovers are
        // built, and an empty prefab array divides by zero.
        int poolForAll = poolCapacity / roverPrefabs.Length;
        List<int> poolIndices = new List<int>(poolForAll * roverPrefabs.Length);

        for (int i = 0; i < poolForAll * roverPrefabs.Length; i++)
        {
            poolIndices.Add(i);
        }
        poolIndices = poolIndices.OrderBy(lambda => Random.Range(0f, 1f)).ToList();

        for (int i = 0; i < poolForAll * roverPrefabs.Length; i++)
        {
            // Dividing the shuffled index by poolForAll maps it back to a prefab: index 15 with
            // poolForAll 7 picks prefab 2.
            GameObject roverObject = Instantiate(roverPrefabs[poolIndices[i] / poolForAll], transform.position, Quaternion.identity, transform);
            Rover rover = roverObject.GetComponent<Rover>();
            rover.enabled = false;
            roverPool.Enqueue(rover);
        }
    }

    public Rover MakeRover(Vector3 spawnPosition)
    {
        // Queue.Dequeue throws InvalidOperationException when every rover is lent out.
        Rover rover = roverPool.Dequeue();
        rover.transform.parent = AllRovers.Instance.transform;
        rover.transform.position = spawnPosition;
        rover.enabled = true;

        return rover;
    }

    public void UtilizeRover(Rover rover)
    {
        rover.transform.parent = transform;
        rover.transform.position = transform.position;
        // Clearing target makes the rover ask mother for a fresh one in its next Update.
        rover.target = null;
        rover.enabled = false;

        roverPool.Enqueue(rover);
    }
}
