/*
 * Plays and stops sounds for a level object as its component state changes. When a state finishes
 * activating, each AudioData in the state's list is started through AudioManager. The AudioSource
 * it returns is recorded, so the same AudioData is never started twice while recorded.
 * Deactivation stops only the interruptable or looping entries and then forgets all of them.
 * PlaySound and StopSound work on the same record from outside.
 */
using Belmera.Common.Audio;
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.AudioComponent
{
    public class AudioComponent : BaseComponent<AudioComponentState, AudioComponentStateType>
    {
        #region Fields

        private List<AudioSource> _audioSources;
        /// <summary>
        /// Holds one entry per AudioData. If no AudioManager exists, OnActivationComplete still
        /// stores the key, with a null source.
        /// </summary>
        private Dictionary<AudioData, AudioSource> _activeSounds;

        #endregion

        #region Properties
        
        public List<AudioSource> AudioSources => _audioSources;

        #endregion
        
        protected override void Awake()
        {
            base.Awake();
            _audioSources = new List<AudioSource>();
            _activeSounds = new Dictionary<AudioData, AudioSource>();
        }

        private void OnDestroy()
        {
            // Walks every AudioSource component on the object, not just those recorded in
            // _activeSounds. The null-conditional covers an AudioManager already destroyed during
            // teardown.
            foreach (var audioSource in GetComponents<AudioSource>())
            {
                AudioManager.Instance?.StopSound(audioSource);
            }
            _audioSources.Clear();
        }

        protected override void ActivateCurrentState()
        {
            
        }

        /// <summary>
        /// Sounds start here rather than in ActivateCurrentState, so they begin only once
        /// activation has completed.
        /// </summary>
        protected override void OnActivationComplete()
        {
            if (CurrentState == null || CurrentState.AudioDataList == null) return;
            foreach (var audioData in CurrentState.AudioDataList)
            {
                if (!_activeSounds.ContainsKey(audioData))
                    _activeSounds.Add(audioData, AudioManager.Instance?.PlaySound(this, audioData));
            }
        }

        protected override void DeactivateCurrentState()
        {
            // Sounds that are neither interruptable nor looping keep playing to their end, but
            // their entries are still cleared below. A later PlaySound of the same AudioData
            // therefore starts a new one.
            foreach (var audioData in _activeSounds.Keys)
                if (audioData.Interruptable || audioData.Loop)
                    AudioManager.Instance?.StopSound(_activeSounds[audioData]);
            _activeSounds.Clear();
        }

        public void PlaySound(AudioData audioData)
        {
            if (!_activeSounds.ContainsKey(audioData))
                _activeSounds.Add(audioData, AudioManager.Instance.PlaySound(this, audioData));
        }

        public void StopSound(AudioData audioData)
        {
            if (!_activeSounds.ContainsKey(audioData)) return;
            AudioManager.Instance.StopSound(_activeSounds[audioData]);
            _activeSounds.Remove(audioData);
        }
    }
}
