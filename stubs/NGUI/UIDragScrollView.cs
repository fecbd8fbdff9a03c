// Stand-in for NGUI's UIDragScrollView: forwards drags on a widget to its scroll view. The
// scripts only look it up.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
}
