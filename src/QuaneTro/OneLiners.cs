/*
 * Plays a randomly picked clip from audioClips as a one-shot when sfx is not muted. The ListPicker
 * is created on the first call, sized to the clip count at that moment.
 */
using UnityEngine;

namespace QuaneTro
{
	public class OneLiners : MonoBehaviour
	{
		public AudioClip[] audioClips;
		
		private ListPicker m_listPicker;
	
		private void init()
		{
			if(m_listPicker == null)
			{
				m_listPicker = new ListPicker(audioClips.Length);
			}
		}
		
		public void playRandomClip()
		{
			init();
			if(this.audio && !NUSingletonMonoBehaviour<NUSoundManager>.Instance.sfxMute)
			{
				int index = m_listPicker.pickRandomIndex();
				this.audio.PlayOneShot(audioClips[index]);
			}
		}
	}
}
