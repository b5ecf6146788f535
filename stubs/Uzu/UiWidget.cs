// Stand-in for the Uzu framework's UiWidget: a pressable element that reports presses to its panel.
using UnityEngine;

namespace Uzu
{
    public class UiWidget : MonoBehaviour
    {
        // NGUI's press message (true on press, false on release), passed to the nearest UiPanel above.
        private void OnPress(bool isPressed)
        {
            Transform xform = gameObject.transform;
            while (xform != null)
            {
                UiPanel panel = xform.gameObject.GetComponent<UiPanel>();
                if (panel != null)
                {
                    panel.OnPress(this, isPressed);
                    return;
                }
                xform = xform.parent;
            }
        }
    }
}
