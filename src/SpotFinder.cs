/*
 * Rotates a UI arrow every frame so it points toward worldObject relative to the main camera's
 * heading.
 */
using UnityEngine;

public class SpotFinder : MonoBehaviour {

    public Transform worldObject;   
    public RectTransform UI_Element;

    private Transform cam;              
    public RectTransform canvasRect;     

    // Use this for initialization
    void Start()
    {
        cam = Camera.main.transform;
    }

    // Update is called once per frame
    void Update()
    {
        if (!worldObject)
            return;

        Vector3 vectorToTarget = worldObject.position - cam.position;
        // Atan2(x, z) gives the target's world yaw, and adding the camera's yaw makes it relative:
        // a target straight ahead of the camera gives 0.
        float angle = -Mathf.Atan2(vectorToTarget.x, vectorToTarget.z) * Mathf.Rad2Deg;
        angle += cam.eulerAngles.y;
        UI_Element.eulerAngles = new Vector3(0, 0, angle);
    }
}
