/*
 * Plays a muzzle particle system as a timed series of shots. Fire waits through each entry of
 * shootTimes in turn and restarts emission. StopFire then turns emission off after shotDuration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

	public class BlasterEffect:Effect {
		
		ParticleSystem blast;
		
		public float[] shootTimes = {1f,1f};
		public float shotDuration = 1f;
		private int count;
		

		void Start()
		{
		blast = transform.FindChild("muzzle_particles").GetComponent<ParticleSystem>();
			StartCoroutine( "Fire" );
		}
		
		void Update()
		{
			
		}
		//Handles shots
		IEnumerator Fire()
		{
			while(count < shootTimes.Length)
			{
				// The waits add up: {1,1} fires at 1 s and again at 2 s.
				yield return new WaitForSeconds(shootTimes[count]);
				count ++;
				blast.enableEmission=false;
				blast.time=0;
				blast.enableEmission = true;
				StartCoroutine("StopFire");
			}
		}
		//Stops shots
		IEnumerator StopFire()
		{
			yield return new WaitForSeconds(shotDuration);
			blast.enableEmission=false;
		}
		
	}
