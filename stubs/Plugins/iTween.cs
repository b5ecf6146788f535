// Stand-in for the iTween plug-in: places an object at a fraction of a path's length.
using UnityEngine;

public static class iTween
{
    // The path runs in straight segments from node to node; percent 0 is the first node, 1 the last.
    public static void PutOnPath(GameObject target, Vector3[] path, float percent)
    {
        float total = 0f;
        for (int i = 1; i < path.Length; i++)
        {
            total += Distance(path[i - 1], path[i]);
        }

        float remaining = Mathf.Clamp01(percent) * total;
        for (int i = 1; i < path.Length; i++)
        {
            float length = Distance(path[i - 1], path[i]);
            if (remaining <= length && length > 0f)
            {
                target.transform.position = path[i - 1] + (path[i] - path[i - 1]) * (remaining / length);
                return;
            }
            remaining -= length;
        }
        target.transform.position = path[path.Length - 1];
    }

    private static float Distance(Vector3 a, Vector3 b)
    {
        Vector3 d = b - a;
        return (float)System.Math.Sqrt(Vector3.Dot(d, d));
    }
}
