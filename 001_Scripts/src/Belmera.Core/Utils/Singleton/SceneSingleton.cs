/*
 * Per-type singleton: Instance returns the registered object, otherwise finds one in the scene,
 * otherwise creates a new GameObject for non-abstract T. Awake registers the first instance and
 * runs Init, a later duplicate destroys its whole GameObject, and OnDestroy clears the
 * registration.
 */
using UnityEngine;

namespace Belmera.Utils.Singleton
{
	public abstract class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
				}
				// For abstract T nothing is created and null is returned.
				if (_instance == null && !typeof(T).IsAbstract)
				{
					// AddComponent runs Awake at once, so the new instance registers itself and
					// runs Init before this assignment.
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return _instance;
			}
		}

		protected virtual void Awake()
		{
			if (_instance != null && _instance != this)
			{
				Destroy(gameObject);
				return;
			}
			_instance = this as T;
			Init();
		}

		protected virtual void Init()
		{
		}

		protected virtual void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}
	}
}
