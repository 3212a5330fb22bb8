using UnityEngine;

public class TrailerSpawner : MonoBehaviour
{
    public GameObject trailerPrefab;
    public Transform hitch;

    public void SpawnTrailer()
    {
        GetComponent<CarPlayer>().trailer = Instantiate(trailerPrefab, hitch.position, hitch.rotation);
    }
}
