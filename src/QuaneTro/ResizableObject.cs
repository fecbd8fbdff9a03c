using UnityEngine;

namespace QuaneTro {
	/// <summary>
	/// An object that can grow or shrink for a while (a power-up) and then returns to the size it
	/// had in Awake. The owner calls resizeUpdate every frame.
	/// </summary>
	public class ResizableObject : MonoBehaviour {
		// how fast the scale moves toward its target, in scale units per second
		public float resizeSpeed = 2.0f;

		protected Vector3 m_initalScale;
		Vector3 m_targetScale;
		float m_resizeTTL = 0f;

		public virtual void Awake()
		{
			m_initalScale	=	transform.localScale;
			m_targetScale	=	m_initalScale;
		}

		/// <summary>
		/// Scales to scalar times the size from Awake for ttl seconds.
		/// </summary>
		public void resize(float scalar, float ttl)
		{
			m_targetScale	=	m_initalScale * scalar;
			m_resizeTTL		=	ttl;
		}

		/// <summary>
		/// Counts the resize down (back to the Awake size when it ends) and moves the scale toward
		/// the target.
		/// </summary>
		public void resizeUpdate(float dt)
		{
			if(m_resizeTTL > 0f)
			{
				m_resizeTTL	-=	dt;
				if(m_resizeTTL <= 0f)
				{
					m_targetScale	=	m_initalScale;
				}
			}
			transform.localScale	=	Vector3.MoveTowards(transform.localScale, m_targetScale, resizeSpeed * dt);
		}
	}
}
