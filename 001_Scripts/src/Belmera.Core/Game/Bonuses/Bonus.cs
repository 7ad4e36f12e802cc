/*
 * Timed bonus asset: Activate runs a coroutine on the scene Level that registers the bonus,
 * dispatches Activate, waits Duration in scaled time, then unregisters it and dispatches
 * Deactivate. The coroutine lives on the Level, so it stops if that object is disabled or
 * destroyed.
 */
using System.Collections;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Bonuses
{
	public abstract class Bonus : ScriptableObject
	{
		[SerializeField] private float _duration;

		public float Duration => _duration;

		public void Activate()
		{
			SceneSingleton<Level.Level>.Instance.StartCoroutine(DoActivate(SceneSingleton<Level.Level>.Instance));
		}

		private IEnumerator DoActivate(Level.Level level)
		{
			level.AddBonus(this);
			EventManager.Instance.DispatchEvent(new BonusEvent(BonusEventType.Activate, this));
			yield return new WaitForSeconds(_duration);
			// Removal comes before the Deactivate event, so listeners see the level without this
			// bonus.
			level.RemoveBonus(this);
			EventManager.Instance.DispatchEvent(new BonusEvent(BonusEventType.Deactivate, this));
		}
	}
}
