using UnityEngine;
namespace QuaneTro
{
public class BuildableSquare:MonoBehaviour
{
	// where the tower stands, from the square's position
	public Vector3 spawnOffset = Vector3.zero;
	// the tower built on this square, or null
	public GameObject m_tower;
	// the gold the tower cost
	public int m_gold;

	/// <summary>
	/// Places a copy of the tower prefab at the square's position plus spawnOffset, unrotated, and
	/// keeps what it cost.
	/// </summary>
	public virtual void buildTower(GameObject go, int gold)
	{
		m_tower = (GameObject)Object.Instantiate(go, transform.position+spawnOffset, Quaternion.identity);
		m_gold = gold;
	}
}
}
