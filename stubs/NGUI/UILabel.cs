// Stand-in for NGUI's UILabel: a widget holding its text and outline effect settings.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Outline,
    }

    public string text { get; set; } = string.Empty;

    public Effect effectStyle { get; set; }

    public Vector2 effectDistance { get; set; } = new Vector2(1f, 1f);

    public Color effectColor { get; set; } = Color.black;
}
