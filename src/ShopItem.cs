using UnityEngine;

public class ShopItem : MonoBehaviour
{
    // The car that comes with this truck.
    public GameObject car;
}
