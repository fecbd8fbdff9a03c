/*
 * Empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace QuaneTro {
	public class Blanko : MonoBehaviour {
		public Blanko()
		{
		}
	}

}
