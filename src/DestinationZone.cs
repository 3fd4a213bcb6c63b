/*
 * Labels a zone with one of five destination kinds and gives the point where a car unloads there.
 */
using UnityEngine;

public class DestinationZone : MonoBehaviour {

    public DestinationName destiName;

    public Transform unloadPoint; // destination to unload car

    public enum DestinationName
    {
        Hotel, Hospital, HighSchool, BusStop, GoodsUnload
    }

    public DestinationName GetDestinationName()
    {
        return destiName;
    }

    public Transform GetUnloadPoint()
    {
        // Falls back to the zone's own transform when no unload point is assigned.
        if (unloadPoint != null)
            return unloadPoint;
        
        return transform;
    }
}
