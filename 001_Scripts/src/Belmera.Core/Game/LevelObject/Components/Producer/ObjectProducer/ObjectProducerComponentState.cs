/*
 * Producer state holding the prefab to instantiate.
 */
using System;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
	[Serializable]
	public class ObjectProducerComponentState : BaseProducerComponentState
	{
		[SerializeField] private GameObject _prefab;

		public GameObject Prefab => _prefab;
	}
}
