/*
 * Serializable scene name that converts implicitly to string, so it can be passed wherever a scene
 * name is expected.
 */
using System;
using UnityEngine;

namespace Belmera.Utils
{
	[Serializable]
	public class SceneField
	{
		[SerializeField] private string _sceneName;

		public string SceneName => _sceneName;

		public static implicit operator string(SceneField sceneField)
		{
			return sceneField.SceneName;
		}
	}
}
