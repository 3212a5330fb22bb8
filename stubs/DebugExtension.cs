// Stand-in for the DebugExtension drawing helper: computes an arrow's and a box's lines and draws them with Debug.DrawLine.
using UnityEngine;

public static class DebugExtension
{
    public static void DrawArrow(Vector3 position, Vector3 direction, Color color)
    {
        Vector3 tip = position + direction;
        Vector3 side = Vector3.Cross(direction, Vector3.up);
        if (side.magnitude == 0)
            side = Vector3.right;
        side = side.normalized * (direction.magnitude * 0.25f);
        Debug.DrawLine(position, tip, color, 0, true);
        Debug.DrawLine(tip, tip - direction * 0.25f + side, color, 0, true);
        Debug.DrawLine(tip, tip - direction * 0.25f - side, color, 0, true);
    }

    public static void DebugLocalCube(Matrix4x4 transform, Vector3 size, Color color, Vector3 center, float duration, bool depthTest)
    {
        for (int corner = 0; corner < 8; corner++)
            for (int axis = 1; axis < 8; axis <<= 1)
                if ((corner & axis) == 0)
                    Debug.DrawLine(Corner(transform, size, center, corner), Corner(transform, size, center, corner | axis), color, duration, depthTest);
    }

    static Vector3 Corner(Matrix4x4 transform, Vector3 size, Vector3 center, int corner)
    {
        var sign = new Vector3((corner & 1) == 0 ? -0.5f : 0.5f, (corner & 2) == 0 ? -0.5f : 0.5f, (corner & 4) == 0 ? -0.5f : 0.5f);
        return transform.MultiplyPoint3x4(center + Vector3.Scale(size, sign));
    }
}
