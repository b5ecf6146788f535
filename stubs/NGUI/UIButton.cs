// Stand-in for NGUI's UIButton: a pressable widget's button (no state is kept).
using UnityEngine;

public class UIButton : MonoBehaviour
{
}
