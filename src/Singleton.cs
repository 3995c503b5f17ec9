using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	
	protected static T instance;
 
    // This defines a static instance property that attempts to find the manager object in the scene and
    // returns it to the caller.
	public static T Instance {
		get {
			if (instance == null) {
				instance = (T) FindObjectOfType(typeof(T));
				if (instance == null) {
					Debug.LogError("An instance of " + typeof(T) + 
						" is needed in the scene, but there is none.");
				}
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Only clears the cache, so the next access searches the scene again. Nothing is destroyed.
	/// </summary>
	public static void DestroyObject() {
		instance = null;
	}
}
