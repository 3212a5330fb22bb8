using UnityEngine;

public class CarPlayer : MonoBehaviour
{
    public AxisCarController axisCarController;
    public Vector3 cameraOffset = new Vector3(0, 4, -10);
    [HideInInspector]
    public GameObject trailer;

    public void SetCamera()
    {
        Transform cam = Camera.main.transform;
        cam.SetParent(transform, false);
        cam.localPosition = cameraOffset;
        cam.localRotation = Quaternion.identity;
    }
}
