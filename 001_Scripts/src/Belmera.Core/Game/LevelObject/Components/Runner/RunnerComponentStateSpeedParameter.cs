/*
 * Serialized pair of a speed and a tag collection; RunnerComponent reads Speed from the first
 * entry as the agent's base speed.
 */
using System;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Runner
{
    [Serializable]
    public class RunnerComponentStateSpeedParameter
    {
        [SerializeField] private float _speed;
        [SerializeField] [CoreTag] private TagCollection _tags;
        public float Speed => _speed;

        public TagCollection Tags => _tags;
    }
}
