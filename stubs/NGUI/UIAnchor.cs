// Stand-in for NGUI's UIAnchor: pins an object to a screen side. The scripts use it only as a
// reference to its transform.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
}
