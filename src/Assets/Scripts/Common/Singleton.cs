/*
 * Lazily finds or creates a shared T component kept across scene loads; once any instance of T is
 * destroyed, Instance returns null from then on.
 */
using UnityEngine;

/// <summary>
/// 单例模式
/// </summary>
public class Singleton<T>:MonoBehaviour where T : MonoBehaviour {
	private static T _instance;
	
	private static object _lock = new object();
	private static bool applicationIsQuitting = false;
	
    public static T Instance {
		get {
			if (applicationIsQuitting)
				return null;
				
			lock (_lock) {
				if (_instance == null) {
					_instance = (T)FindObjectOfType(typeof(T));
					
					// With more than one T in the scene, the first one found is returned and no
					// new object is made.
					if ( FindObjectsOfType(typeof(T)).Length > 1 ) {
						return _instance;
					}
					
					if (_instance == null) {
						
						GameObject go = new GameObject();
						_instance = go.AddComponent<T>();
						go.name = "(singleton) " + typeof(T).ToString();
						DontDestroyOnLoad(go);
					}else {
						
					}
				}
				
				return _instance;
			}
		}
	}
    
	public void OnDestroy () {
		applicationIsQuitting = true;
	}
}
