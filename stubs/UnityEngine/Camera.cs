// Stand-in for the Unity engine's Camera: its settings are kept; nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public RenderTexture targetTexture { get; set; }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.Components)
                {
                    if (c is Camera camera && !camera._destroyed && camera.enabled
                        && camera.gameObject.tag == "MainCamera" && camera.gameObject.activeInHierarchy)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        // Nothing is projected: the point is returned as given.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }
}
