using UnityEngine;

public class AxisCarController : MonoBehaviour
{
    // The gear the player has selected.
    public int inputGear;
}
