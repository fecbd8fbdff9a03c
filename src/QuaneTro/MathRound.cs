/*
 * Gives each spawned object a Mathstroid holding the next question from mathObject, wrapping back
 * to the first after the last.
 */
using UnityEngine;

namespace QuaneTro{
	public class MathRound : SpawnerRound{
		public MathQuestion [] mathObject;
		int m_index = 0;
		
		public override void onPostObjectSpawn(GameObject go){
			if(go != null){
				Mathstroid m = go.AddComponent<Mathstroid>();
				if(m != null){
					m.addMathObject(mathObject[m_index]);
				}
				m_index ++;
				if(m_index >= mathObject.Length){
					m_index = 0;
				}
			}
		}
	};
};
