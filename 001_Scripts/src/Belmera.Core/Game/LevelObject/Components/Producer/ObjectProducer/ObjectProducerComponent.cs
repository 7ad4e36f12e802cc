/*
 * Producer component that spawns copies of the state's prefab at its own position. While its state
 * is active it listens for BonusEvents and recomputes its speed modifier from the Level's active
 * ObjectProducerSpeedBonus entries that affect its level object. It also dispatches StartProgress
 * when production starts and CurrentProgress updates.
 */
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
	[DisallowMultipleComponent]
	public class ObjectProducerComponent : BaseProducerComponent<ObjectProducerComponentState>
	{
		protected override void ActivateCurrentState()
		{
			base.ActivateCurrentState();
			SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
			RefreshResultSpeedBonus();
		}

		protected override void DeactivateCurrentState()
		{
			base.DeactivateCurrentState();
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
		}

		private void OnBonusEvent(BonusEvent bonusEvent)
		{
			// Runs on both Activate and Deactivate; Bonus removes itself from the Level before
			// Deactivate, so the recompute excludes it.
			if (!(bonusEvent.Target is ObjectProducerSpeedBonus speedBonus) || !speedBonus.IsLevelObjectAffected(LevelObject)) return;
			RefreshResultSpeedBonus();
		}

		protected override void RefreshResultSpeedBonus()
		{
			// Restarts at 1 and multiplies matching bonuses: 1.5 and 2 give 3, none gives 1, and
			// with no Level it stays 1.
			SpeedModifier = 1f;
			if (SceneSingleton<Level.Level>.Instance == null) return;
			foreach (var bonus in SceneSingleton<Level.Level>.Instance.GetBonuses<ObjectProducerSpeedBonus>())
			{
				if (!bonus.IsLevelObjectAffected(LevelObject)) continue;
				SpeedModifier *= bonus.SpeedModifier;
			}
			base.RefreshResultSpeedBonus();
		}

		protected override void StartProducing()
		{
			base.StartProducing();
			SceneSingleton<EventManager>.Instance.DispatchEvent(new ObjectProducerEvent(ObjectProducerEventType.StartProgress, this));
		}

		protected override void DispatchUpdateEvent()
		{
			SceneSingleton<EventManager>.Instance.DispatchEvent(new ObjectProducerEvent(ObjectProducerEventType.CurrentProgress, this));
		}

		protected override void Produce()
		{
			// Spawned with identity rotation and no parent.
			Instantiate(CurrentState.Prefab, transform.position, Quaternion.identity);
		}
	}
}
