// Stand-in for the Unity engine: an animator that keeps its parameters and the state it was told to play; no clips run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// State time never advances, and a trigger is stored as a bool set to true that nothing
    /// consumes. Any parameter name is stored, without the warning Unity logs for a missing
    /// parameter.
    /// </summary>
    public class Animator : Behaviour
    {
        [SerializeField]
        private List<string> _states = new List<string>();

        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> _integers = new Dictionary<int, int>();
        [NonSerialized]
        private int _stateHash;
        [NonSerialized]
        private string _stateName;
        [NonSerialized]
        private float _normalizedTime;

        /// <summary>
        /// Fixed at one layer; Unity counts the controller's layers.
        /// </summary>
        public int layerCount => 1;

        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name ?? string.Empty)
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }

        public bool HasState(int layerIndex, int stateID)
        {
            if (layerIndex < 0 || layerIndex >= layerCount || _states == null)
            {
                return false;
            }
            foreach (string state in _states)
            {
                if (StringToHash(state) == stateID)
                {
                    return true;
                }
            }
            return false;
        }

        public void Play(string stateName)
        {
            _stateName = stateName;
            _stateHash = StringToHash(stateName);
            _normalizedTime = 0f;
        }

        /// <summary>
        /// The layer argument is ignored.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            _stateHash = stateNameHash;
            _stateName = null;
            if (_states != null)
            {
                foreach (string state in _states)
                {
                    if (StringToHash(state) == stateNameHash)
                    {
                        _stateName = state;
                    }
                }
            }
            _normalizedTime = normalizedTime;
        }

        public void ForceStateNormalizedTime(float normalizedTime)
        {
            _normalizedTime = normalizedTime;
        }

        /// <summary>
        /// Parameters are emptied rather than reset to the controller's defaults.
        /// </summary>
        public void Rebind()
        {
            _bools.Clear();
            _floats.Clear();
            _integers.Clear();
            _stateName = _states != null && _states.Count > 0 ? _states[0] : null;
            _stateHash = _stateName != null ? StringToHash(_stateName) : 0;
            _normalizedTime = 0f;
        }

        public void SetBool(string name, bool value)
        {
            _bools[StringToHash(name)] = value;
        }

        public void SetTrigger(string name)
        {
            SetBool(name, true);
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(StringToHash(name), value);
        }

        public void SetFloat(int id, float value)
        {
            _floats[id] = value;
        }

        public void SetInteger(string name, int value)
        {
            _integers[StringToHash(name)] = value;
        }
    }
}
