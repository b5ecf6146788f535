// Stand-in for NGUI's NGUITools: the helper calls used on objects and cameras.
using UnityEngine;

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        go.SetActive(state);
    }

    // The camera on the given layer; otherwise the main camera.
    public static Camera FindCameraForLayer(int layer)
    {
        foreach (Camera camera in Object.FindObjectsOfType<Camera>())
        {
            if (camera.gameObject.layer == layer)
            {
                return camera;
            }
        }
        return Camera.main;
    }
}
