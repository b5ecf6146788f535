// Stand-in for NGUI's UICamera: the touch state the scripts read, and Notify, which delivers an event message to an object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ClickNotification
    {
        None,
        Always,
    }

    public class MouseOrTouch
    {
        public ClickNotification clickNotification = ClickNotification.Always;
    }

    public static MouseOrTouch currentTouch { get; private set; } = new MouseOrTouch();

    public static GameObject hoveredObject { get; private set; }

    public static Vector2 lastTouchPosition { get; private set; }

    // Sends the message to every component on the object, as a touch on it would (e.g. "OnPress", true).
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null)
        {
            return;
        }
        hoveredObject = go;
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}
