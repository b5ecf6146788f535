// Stand-in for NGUI's UIWidget: the base of the drawn widgets, holding colour, alpha and size (nothing is drawn).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    private Color _color = Color.white;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public float alpha
    {
        get { return _color.a; }
        set { _color.a = value; }
    }

    public int width { get; set; } = 100;

    public int height { get; set; } = 100;

    public Transform cachedTransform
    {
        get { return gameObject.transform; }
    }
}
