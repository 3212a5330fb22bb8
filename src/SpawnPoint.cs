/*
 * Marks where Mission places the car. In the editor it draws a red arrow and a 2x1x4 box set one
 * unit behind the transform.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour {

    protected virtual void OnDrawGizmos()
    {
        DebugExtension.DrawArrow(transform.position - transform.forward, transform.rotation * Vector3.forward, Color.red);
        Matrix4x4 cubeTransform = Matrix4x4.TRS(transform.position - transform.forward, transform.rotation, Vector3.one);

        DebugExtension.DebugLocalCube(cubeTransform, new Vector3(2, 1, 4), Color.red, Vector3.zero, 0f, true);
    }
}
