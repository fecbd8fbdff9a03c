/*
 * Builds a tower at the square's spawn offset, records the gold, and passes laneIndex to a
 * LaneTank on the spawned tower when it has one.
 */
using UnityEngine;
namespace QuaneTro
{
public class LaneSquare:BuildableSquare
{
	public int laneIndex;
	public override void buildTower(GameObject go, int gold)
	{
		m_tower = (GameObject)Object.Instantiate(go, transform.position+spawnOffset, Quaternion.identity);
		if (m_tower)
		{
			LaneTank tank = m_tower.GetComponent<LaneTank>();
			if (tank)
			{
				tank.laneIndex = laneIndex;
			} 
		}
		m_gold = gold;
	}
}
}
