/*
 * Schedules the wandering vehicles. Each BotSpot registers through Subscription, and Update runs
 * one spot per frame in turn, which spreads the work across frames. Spawning and recycling go to
 * the RoversPool found among the children.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class AllRovers : MonoBehaviour
{

    private List<BotSpot> allSpots;
    private int currentSpot;
    private static AllRovers _instance;
    public static AllRovers Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AllRovers>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        pool = GetComponentInChildren<RoversPool>();
    }

    void Start()
    {
        // Shuffled once, so the update order does not follow scene order. At least one spot must
        // subscribe before Start, since allSpots is only created in Subscription.
        allSpots = allSpots.OrderBy(lambda => Random.Range(0.0f, 1.0f)).ToList();
        currentSpot = 0;
    }

    void Update()
    {
        allSpots[currentSpot].SpotUpdate();
        currentSpot++;
        // With 4 spots, each spot updates every fourth frame.
        if (currentSpot == allSpots.Count) currentSpot = 0;
    }

    public void Subscription(BotSpot botSpot)
    {
        if (allSpots == null) allSpots = new List<BotSpot>();
        allSpots.Add(botSpot);
    }

    private RoversPool pool;

    public Rover GetRandomRover(Vector3 spawnPosition)
    {
        return pool.MakeRover(spawnPosition);
    }

    public void UtilizeRover(Rover rover)
    {
        pool.UtilizeRover(rover);
    }
}
