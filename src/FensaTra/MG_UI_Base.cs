using UnityEngine;

namespace FensaTra{
	/// <summary>
	/// Lazily finds or creates one component of type T; the object it creates survives scene loads.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;
	    private static object _lock = new object();
	    private static bool applicationIsQuitting = false;
	    public static T Instance
	    {
	        get
	        {
	            // Once the application is quitting this returns null, so callers during shutdown
	            // must handle null instead of spawning a new object.
	            if (applicationIsQuitting) {
	                return null;
	            }

	            lock(_lock)
	            {
	                if (_instance == null)
	                {
	                    _instance = (T) FindObjectOfType(typeof(T));

	                    // With duplicates in the scene the first one found is returned and no new
	                    // object is created.
	                    if (FindObjectsOfType(typeof(T)).Length > 1)
	                    {
	                        return _instance;
	                    }

	                    if (_instance == null)
	                    {
	                        GameObject singleton = new GameObject();
	                        _instance = singleton.AddComponent<T>();
	                        singleton.name = "(singleton) " + typeof(T).ToString();

	                        DontDestroyOnLoad(singleton);
	                    }
	                }

	                return _instance;
	            }
	        }
		}

	    /// <summary>
	    /// Only quitting sets the flag; an instance destroyed before that is found or created again.
	    /// </summary>
	    public void OnApplicationQuit () {
	        applicationIsQuitting = true;
	    }
	}
	public class UIBase : MonoBehaviour
    {
        public virtual void Open() {
            gameObject.SetActive(true);
        }
        public virtual void Close() {
            gameObject.SetActive(false);
        }
    }
}
