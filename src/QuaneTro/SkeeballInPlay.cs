/*
 * A trigger zone that tells any entering object with a Skeeball component that it has reached the
 * scoring area.
 */
using UnityEngine;

namespace QuaneTro
{
    public class SkeeballInPlay  : MonoBehaviour {
	
        void OnTriggerEnter(Collider other )
        {
            Skeeball s = other.gameObject.GetComponent<Skeeball>();
            if( s != null )
            {
                s.onScoreAreaEntered();
            }
        }
    }
}
