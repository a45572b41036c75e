// Stand-in for the Android native plug-in's SA_Singleton<T>: one component of type T per type, made on
// its own object at first use (and again if that object was destroyed).
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	static T instance;

	public static T Instance {
		get {
			if (instance == null)
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
			return instance;
		}
	}
}
