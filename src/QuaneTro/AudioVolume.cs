/*
 * Keeps the attached AudioSource volume at the saved "AudioVolume" preference (default 1) times
 * volScalar. Awake sets it once unless sfx is muted, and Update sets it every frame while
 * useUpdate is true, without checking mute.
 */
using UnityEngine;

namespace QuaneTro
{
	public class AudioVolume : MonoBehaviour 
	{
		public float volScalar = 1.0f;
		public bool useUpdate = true;
		
		
		void Awake()
		{
			if(this.audio && !NUSingletonMonoBehaviour<NUSoundManager>.Instance.sfxMute)
			{
				this.audio.volume = PlayerPrefs.GetFloat( "AudioVolume", 1.0f ) * volScalar;
			}
		}
		
		
		void Update()
		{
			if(this.audio && useUpdate)
			{
				this.audio.volume = PlayerPrefs.GetFloat( "AudioVolume", 1.0f ) * volScalar;
			}
		}
	}
}
