using UnityEngine;

/// <summary>
/// One live T per game: Instance finds it in the scene, or makes a GameObject named after T,
/// adds T and keeps it across level loads. Awake registers the first instance and destroys a
/// duplicate.
/// </summary>
public class NUSingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	static T s_instance;

	public static T Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = FindObjectOfType<T>();
			if (s_instance == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<T>();
			}
			return s_instance;
		}
	}

	public virtual void Awake()
	{
		if (s_instance == null)
			s_instance = this as T;
		else if (s_instance != this)
			Destroy(this);
	}
}
