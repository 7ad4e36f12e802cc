/*
 * Marks the singleton's object to survive scene loads before base Awake registers it.
 */
using UnityEngine;

namespace Belmera.Utils.Singleton
{
	public abstract class ApplicationSingleton<T> : SceneSingleton<T> where T : MonoBehaviour
	{
		protected override void Awake()
		{
			DontDestroyOnLoad(gameObject);
			base.Awake();
		}
	}
}
