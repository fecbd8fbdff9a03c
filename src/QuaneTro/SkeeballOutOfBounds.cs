/*
 * A trigger zone that tells any entering object with a Skeeball component that it has left the
 * play area.
 */
using UnityEngine;

namespace QuaneTro
{
    public class SkeeballOutOfBounds   : MonoBehaviour {
	
        void OnTriggerEnter(Collider other )
        {
            Skeeball s = other.gameObject.GetComponent<Skeeball>();
            if( s != null )
            {
                s.onLeavePlayArea();
            }
        }
    }
}
