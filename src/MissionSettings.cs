using UnityEngine;

/// <summary>
/// This class describes what settings are 
/// needed for any type of mission.
/// </summary> 
[System.Serializable]
public class MissionSettings
{
    /// <summary>
    /// When true, the mission is a car-parking task.
    /// </summary>
    public bool carParking;
    /// <summary>
    /// Target spot the player must reach.
    /// </summary>
    public ParkSpot parkspot;
}
