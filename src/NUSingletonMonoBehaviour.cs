using UnityEngine;  

/// <summary> 
/// For any NU-specific singletons that are a child class antecedent MonoBehavior.  
/// </summary> 
public class NUSingletonMonoBehaviour< T > : MonoBehaviour  
	where T : Component  
{  
	private static T _instance;  

	public static T Instance  
	{  
		get  
		{  
			if(_instance == null)  
			{  
				// Finds an existing component in the scene first and creates a new GameObject only
				// if none exists.
				_instance = FindObjectOfType(typeof (T)) as T;  

				if(_instance == null)  
				{  
					GameObject go = new GameObject();  
					_instance = go.AddComponent(typeof (T)) as T;  
				}  
			}  
			return _instance;  
		}  
			
		
	}  


	/// <summary>
	/// Marks the object persistent before checking, so the kept instance survives scene loads;
	/// later duplicates are destroyed, but not the one Instance already holds if it was read before
	/// this Awake.
	/// </summary>
	public virtual void Awake()  
	{  
		DontDestroyOnLoad(gameObject);  
		if(_instance == null) {  
			_instance = this as T;  
		}else if(_instance != this) {  
			// only one instance so destory any others  
			Destroy(gameObject);  
		}  
	}  


} 
