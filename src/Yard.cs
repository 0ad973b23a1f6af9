/*
 * Keeps the BotSpot children of this object, a count of live rovers, and target choice for those
 * rovers. A spot is free when no spot's myBaby has it as its target, and both choosers rank free
 * spots by distance from the rover. CheckRelativeRovers answers only when another rover is within
 * COLLISION_DIST and returns null otherwise. GiveRoverNewTarget prefers a free spot behind the
 * rover, unless a fresh target is asked for.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Yard : MonoBehaviour
{
    private int roversCount = 0;
    public int maxRovers;
    private BotSpot[] mySpots;
    private List<Transform> spotTransforms;
    /// <summary>
    /// True while the count kept by RoverBorn and RoverDied is below maxRovers.
    /// </summary>
    public bool allowedSpawn
    {
        get { return roversCount < maxRovers; }
    }
    private const float COLLISION_DIST = 5f;

    void Awake()
    {
        mySpots = GetComponentsInChildren<BotSpot>();
        spotTransforms = new List<Transform>(mySpots.Length);
        // These checks log errors without stopping. They fire unless there are at least two spots
        // and more spots than maxRovers.
        if (mySpots.Length < 2)
            Debug.LogError("Ярд: должно быть не менее двух точек BotSpot");
        if (mySpots.Length <= maxRovers)
            Debug.LogError("Ярд: слишком много maxRovers или слишком мало точек BotSpot");
        foreach (var sp in mySpots)
            spotTransforms.Add(sp.transform);
    }

    public void RoverBorn()
    {
        roversCount++;
    }
    public void RoverDied()
    {
        roversCount--;
    }
    public Transform CheckRelativeRovers(Transform rover)
    {

        try
        {

            // This is the distance to the nearest other rover held by a spot. When there is no
            // such rover, Min throws InvalidOperationException and the outer catch turns that into
            // null.
            if (mySpots.Where(
                    spot => spot.myBaby != null && rover != spot.myBaby.transform
                ).Min(
                    spot => Vector3.Distance(rover.position, spot.myBaby.transform.position)
                ) < COLLISION_DIST)
            {
                var validTrans = spotTransforms.Where(
                    tr => mySpots.Where(spot => spot.myBaby != null).All(spot => spot.myBaby.target != tr));
                try
                {
                    // A negative dot product means the spot lies behind the rover's forward
                    // direction. First throws when no free spot does.
                    return
                        (validTrans.OrderBy(
                            tr => Vector3.Distance(tr.position, rover.position)
                        )).First(tr => Vector3.Dot(rover.forward, tr.position - rover.position) < 0);
                }
                catch (InvalidOperationException)
                {
                    // The int overload of Random.Range excludes its upper bound, so with five free
                    // spots this picks one of the nearest three.
                    return (validTrans.OrderBy(
                            tr => Vector3.Distance(tr.position, rover.position)
                        )).ElementAt(UnityEngine.Random.Range(0, Mathf.Min(3, validTrans.Count())));
                }
            }
        }
        catch (InvalidOperationException)
        {
        }
        return null;
    }

    public Transform GiveRoverNewTarget(Transform rover, Transform oldTarget, bool achieved)
    {
        var validTrans = spotTransforms.Where(
            tr => mySpots.Where(spot => spot.myBaby != null).All(spot => spot.myBaby.target != tr));
        if (oldTarget == null || achieved)
        {
            // Example: five free spots give Range(1, 3), so index 1 or 2, which skips the nearest
            // spot. Two free spots give index 1, and one gives index 0.
            return (validTrans.OrderBy(
                tr => Vector3.Distance(tr.position, rover.position))).ElementAt(UnityEngine.Random.Range(Mathf.Min(1, validTrans.Count() - 1), Mathf.Min(3, validTrans.Count())));

        }

        try
        {
            return (validTrans.OrderBy(
                tr => Vector3.Distance(tr.position, rover.position)
            )).First(tr => Vector3.Dot(rover.forward, tr.position - rover.position) < 0);
        }
        catch (InvalidOperationException)
        {
            return (validTrans.OrderBy(
                tr => Vector3.Distance(tr.position, rover.position)
            )).ElementAt(UnityEngine.Random.Range(0, Mathf.Min(3, validTrans.Count())));
        }
    }
}
