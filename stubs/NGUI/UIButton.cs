// Stand-in for NGUI's UIButton: marks an object as a button. The OnClick message reaches the
// object's scripts whether or not this component is enabled; its collider decides what is hit.
using UnityEngine;

public class UIButton : MonoBehaviour
{
}
