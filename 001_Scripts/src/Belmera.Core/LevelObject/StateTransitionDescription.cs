/*
 * One possible outcome of a transition: a target state name, an optional prefab spawned in place
 * of the object, and a position offset applied first. An empty target name means the object is
 * destroyed.
 */
using System;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
	[Serializable]
	public class StateTransitionDescription
	{
		[SerializeField] private GameObject _targetLevelObject;
		[SerializeField, StatesListSelector(targetGameObject: "_targetLevelObject")] private string _targetStateName;
		[SerializeField] private Vector3 _transformOffset;

		public string TargetStateName => _targetStateName;
		public GameObject TargetLevelObject => _targetLevelObject;
		public Vector3 TransformOffset => _transformOffset;
	}
}
