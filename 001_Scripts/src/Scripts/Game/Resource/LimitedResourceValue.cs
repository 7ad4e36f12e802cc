/*
 * A resource amount that also carries an integer entry price, editable in the inspector and from
 * code.
 */
using System;
using UnityEngine;

namespace Belmera.Game.Resources
{
    [Serializable]
    public class LimitedResourceValue : ResourceValue
    {
        [SerializeField]
        private int _entryPrice;

        public int EntryPrice
        {
            get => _entryPrice;
            set => _entryPrice = value;
        }
    }
}
