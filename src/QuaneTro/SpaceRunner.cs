/*
 * Runner variant that maps keyboard axes or requested mobile moves to horizontal and vertical
 * speed. It shows a thrust object while vertical speed is positive.
 */
using UnityEngine;

namespace QuaneTro
{
	public class SpaceRunner : Runner
	{
		public GameObject thrustGO;
		
		 public override void handleInput()
		{
			m_forwardDir = base.transform.forward.normalized * moveSpeed;
			
			float hRaw = 0.0f;
			float vRaw = 0.0f;
			if(!Misc.isMobilePlatform())
			{
                hRaw = Input.GetAxis("Horizontal");
                vRaw = Input.GetAxis("Vertical");
				// Desktop vertical input is snapped to ±1, so no input counts as -1 and still
				// passes the nonzero check below.
				if(vRaw > 0)
				{
					vRaw = 1.0f;
				}
				else
				{
					vRaw = -1.0f;
				}
				
			}
			else
			{
				hRaw = m_requestMove.x;
                vRaw = m_requestMove.y;
			}
			
			if(useHorz && hRaw != 0)
			{
				m_horz = horzScalar * hRaw;
			}
			
			if(useVer && vRaw != 0)
			{
				// With notUseNegVertical set, negative input is ignored and the previous vertical
				// speed is kept.
				if(notUseNegVertical == true)
				{
					if(vRaw > 0.0f)
					{
						m_verticalSpeed = vertScalar * vRaw;
					}
				}
				else
				{
					m_verticalSpeed = vertScalar * vRaw;
				}
			}
		}
		
        public override void myUpdate(float dt)
        {
            // The base update runs first, so the thrust object reflects the vertical speed after
            // that update.
            base.myUpdate(dt);
			
			if(thrustGO)
			{
				if(m_verticalSpeed > 0.0f)
				{
					thrustGO.SetActive(true);
				}
				else
				{
					thrustGO.SetActive(false);
				}
			}

        }


	}
}
