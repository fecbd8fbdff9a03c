/*
 * Animates a memory-match card turning about the Y axis between face (0°) and back (180°). The
 * four flip methods set the state and start FlipToFace, which lerps the angle and runs the
 * callback unless interrupted. FlipPause saves the angle and state so LateUpdate can turn the card
 * to its back, and FlipUnPause turns it to the saved angle before restoring the state. MatchMade
 * spawns fireworks and destroys the tile.
 */
using UnityEngine;
using System.Collections;

namespace QuaneTro
{

	public class Match2Tile : MonoBehaviour
	{
		private const float angleFace = 0f;
		private const float angleBack = 180f;

		public Renderer frontRenderer;
		public GameObject fireWorksGO;
		public enum CardState
		{
			IDLE,
			FLIP,
			FLIPINACTIVE,
			PAUSED,
			UNPAUSE
			
		}
		
		public delegate void OnFlipped(Match2Tile tile);
		
		public CardState state
		{
			get
			{
				return m_state;
			}
		}
		public int index {
			get;
			set;}
		
		private CardState m_state;
		private CardState m_pauseBackupState;
		private bool m_animating;
		private float pauseBackupAngle;
		private float pauseProgress;
		private float pauseStart;
		
		/// <summary>
		/// Progress per second: clickSpeed finishes a turn in about 0.4 s, startSpeed in about 1 s,
		/// and pauseSpeed in about 0.2 s.
		/// </summary>
		private float startSpeed = 1f;
		private float clickSpeed = 2.5f;
		private float pauseSpeed = 5f;
		private float pauseEnd	= angleBack;
		
		
		void Start ()
		{
			// Cards start showing their back.
			transform.rotation = Quaternion.AngleAxis(angleBack, Vector3.up);
			
		}
		public void SetTexture(Texture tex)
		{
			if (frontRenderer)
			{
				frontRenderer.material.mainTexture = tex;
			}
		}
		
		// calls FlipToFace coroutine
		public void Flip(OnFlipped callback)
		{		
			m_state = CardState.FLIP;
			StartCoroutine(FlipToFace(angleFace, clickSpeed, 0, callback));
		}
		
		// calls FlipToFace coroutine
		public void Unflip(OnFlipped callback)
		{		
			m_state = CardState.IDLE;
			StartCoroutine(FlipToFace(angleBack, clickSpeed, 0, callback));
		}
		
		// calls FlipToFace coroutine
		public void FlipStart(OnFlipped callback)
		{		
			m_state = CardState.FLIPINACTIVE;
			StartCoroutine(FlipToFace(angleFace, startSpeed, 0.25f, callback));
		}
		
		// calls FlipToFace coroutine
		public void UnFlipStart(OnFlipped callback)
		{		
			m_state = CardState.IDLE;
			StartCoroutine(FlipToFace(angleBack, startSpeed, 0, callback));
		}
		
		// turns the tile to its back while paused
		public void FlipPause()
		{
			pauseProgress = 0f;
			// LateUpdate reads PAUSED and then lerps from this angle to the back.
			pauseBackupAngle = transform.localRotation.eulerAngles.y;
			pauseStart = pauseBackupAngle;
			pauseEnd = angleBack;
			m_pauseBackupState = m_state;
			m_state = CardState.PAUSED;
		}
		
		// turns the tile back to the angle it had when paused
		public void FlipUnPause(OnFlipped callback)
		{
			pauseProgress = 0f;
			pauseStart = angleBack;
			// A card that was IDLE is treated as face down, so it stays at the back angle.
			if (m_pauseBackupState == CardState.IDLE)
			{
				pauseEnd = angleBack;
			}
			else
			{
				pauseEnd = pauseBackupAngle;
			}
			m_state = CardState.UNPAUSE;
		}
		
		void LateUpdate()
		{
			if (m_state == CardState.PAUSED)
			{
				PauseFlip();
			}
			else if (m_state == CardState.UNPAUSE)
			{
				UnPauseFlip();
			}
		}
		
		void UnPauseFlip()
		{
			pauseProgress += RealTime.deltaTime*pauseSpeed;
			if (pauseProgress > 1)
			{
				pauseProgress = 1f;
				// Restoring the saved state stops LateUpdate from driving the rotation.
				m_state = m_pauseBackupState;
			}
			float angle = Mathf.Lerp(pauseStart, pauseEnd, pauseProgress);
			this.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.up);
		}
		void PauseFlip()
		{
			pauseProgress += RealTime.deltaTime*pauseSpeed;
			if (pauseProgress > 1)
			{
				pauseProgress = 1f;
				
			}
			float angle = Mathf.Lerp(pauseStart, pauseEnd, pauseProgress);
			this.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.up);
		}
		// uses a progress value, a destAngle and current angle to lerp a tile
		IEnumerator FlipToFace(float destAngle, float speed, float delay, OnFlipped callback)
		{
			// A running flip sees the cleared flag within one frame, so it stops where it is and
			// skips its callback.
			if (m_animating)
			{
				m_animating = false;
				yield return null;
			}
			
			// delay before animating
			if (delay > 0)
				yield return new WaitForSeconds(delay);
				
				NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play("Audio/Minigames/MatchGame_swoosh");
				float progress = 0.0f;
				float start = transform.localRotation.eulerAngles.y;
				float end = destAngle;
				m_animating = true;
				float angle = start;
				
				while (progress < 1.0)
				{
					if (!m_animating)
						break;
					angle = Mathf.Lerp(start, end, progress);
					transform.rotation = Quaternion.AngleAxis(angle, Vector3.up);
					yield return null;
					progress += Time.deltaTime*speed;
				}
				// A full run snaps to the exact end angle; an interrupted run keeps its last
				// lerped angle.
				transform.rotation = Quaternion.AngleAxis(m_animating ? end : angle, Vector3.up);
				if (callback != null && m_animating)
				{
					callback(this);
				}
				
			}
		public void MatchMade()
		{
			Misc.createAndDestroyGameObject(fireWorksGO, transform.position, 1f);
			Destroy(this.gameObject);	
		}
		}
}
