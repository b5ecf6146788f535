// Stand-in for NGUI's UIPanel: the group the widgets under it are drawn in, with its depth and alpha.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public int depth { get; set; }

    public float alpha { get; set; } = 1f;
}
