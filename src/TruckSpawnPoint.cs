/*
 * Marks where Mission places the truck. In the editor it draws a red 2x1x24 box centered 12 units
 * behind and 1 up, covering from the point back to 24 units behind it, plus arrows at 13 units
 * (red) and 1 unit (green) behind.
 */
using UnityEngine;

public class TruckSpawnPoint : MonoBehaviour {

    protected virtual void OnDrawGizmos()
    {
        DebugExtension.DrawArrow(transform.position - transform.forward * 13 + transform.up, transform.rotation * Vector3.forward, Color.red);
        DebugExtension.DrawArrow(transform.position - transform.forward + transform.up, transform.rotation * Vector3.forward, Color.green);
        Matrix4x4 cubeTransform = Matrix4x4.TRS(transform.position - transform.forward*12 + transform.up, transform.rotation, Vector3.one);

        DebugExtension.DebugLocalCube(cubeTransform, new Vector3(2, 1, 24), Color.red, Vector3.zero, 0f, true);
    }
}
