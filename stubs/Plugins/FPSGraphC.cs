// Stand-in for the FPSGraphC frame-rate graph plug-in: a component type only; nothing is drawn.
using UnityEngine;

public class FPSGraphC : MonoBehaviour
{
}
