using UnityEngine;
namespace QuaneTro
{
/// <summary>
/// A tank tower bound to one lane; the LaneSquare it is built on sets its lane.
/// </summary>
public class LaneTank:MonoBehaviour
{
	public int laneIndex;
}
}
