/*
 * Base effect component whose virtual Fire only logs a message.
 */
using UnityEngine;

public class Effect : MonoBehaviour 
{
    public Effect()
	{
	}
	
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}

    public virtual void Fire( int delay = 0)
    {
        UnityEngine.Debug.Log("Parent Fire: override");
    }

}
