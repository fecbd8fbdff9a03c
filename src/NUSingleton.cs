using UnityEngine;  

/// <summary> 
/// For any NU-specific singletons that are not a child class of MonoBehavior.  
/// </summary> 
public class NUSingleton< T >  
	where T : class, new()  
{  
	private static T _instance;  

	public static T Instance  
	{  
		// Lazily created on first access; not thread-safe, so it relies on being used from a
		// single thread.
		get  
		{  
			if(_instance == null)  
			{  
				_instance = new T();  
			}  
			return _instance;  
		}  
			
		
	}  


} 
