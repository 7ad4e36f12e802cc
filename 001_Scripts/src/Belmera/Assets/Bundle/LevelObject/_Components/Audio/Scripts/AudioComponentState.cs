/*
 * Holds one serializable component state's inspector-set list of AudioData. AudioComponent plays
 * this list when the state finishes activating, and a null list plays nothing.
 */
using Belmera.Common.Audio;
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.AudioComponent
{
    [System.Serializable]
    public class AudioComponentState : BaseComponentState<AudioComponentStateType>
    {
        #region Inspector Fields

        [SerializeField]
        protected List<AudioData> _audioDataList;

        #endregion

        #region Properties

        public List<AudioData> AudioDataList => _audioDataList;

        #endregion
    }
}
