// Stand-in for NGUI's UIButton: a pressable widget's button state.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public bool isEnabled { get; set; } = true;
}
