/*
 * Plays queued clips back to back on the attached AudioSource. playSoundInQueue enqueues a clip
 * and can first clear the queue, reset the timer and stop the current playback. Update starts the
 * head clip once the wait timer falls below zero.
 */
using UnityEngine;
using System.Collections;

namespace QuaneTro
{
	public class SoundQueue : MonoBehaviour 
	{
		private Queue audioQueue = new Queue();
		private float m_waitTime = 0.0f;
		
		
		public void playSoundInQueue(AudioClip ac, bool clearQueue)
		{
			if(clearQueue)
			{
				if(audioQueue != null) { audioQueue.Clear(); }
				m_waitTime = 0.0f;
				this.audio.Stop();
			}
			if(audioQueue != null) { audioQueue.Enqueue(ac); }
		}
		
		
		void Update()
		{
			float dT = Time.deltaTime;
			m_waitTime -= dT;
			
			if(audioQueue.Count > 0 && m_waitTime < 0.0f)
			{
				AudioClip ac = (AudioClip)audioQueue.Peek();
				if(ac)
				{
					this.audio.clip = ac;
					this.audio.Play();
					// The next clip waits length divided by pitch, for example 2s at pitch 2.0 waits
					// 1s.
					m_waitTime = ac.length / this.audio.pitch;
				}
				// The head is dequeued even when it is a null clip, so such entries are dropped
				// without setting a wait.
				if(audioQueue != null) { audioQueue.Dequeue(); }
			}
		}
	}
}
