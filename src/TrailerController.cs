using UnityEngine;

public class TrailerController : MonoBehaviour
{
    public ParkSpot[] trailerMissions;
    public Rigidbody Rigid;
    public Transform door;
    public float doorOpenAngle = 90;

    public void ToggleDoor(bool open)
    {
        door.localRotation = Quaternion.Euler(open ? doorOpenAngle : 0, 0, 0);
    }
}
