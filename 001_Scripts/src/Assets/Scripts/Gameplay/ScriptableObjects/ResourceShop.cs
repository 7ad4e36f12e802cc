/*
 * Asset holding six inspector-set integers, a cap and an exit price for each of the raw, process
 * and ware tiers. They are exposed through read-only getters, so code can read them at runtime but
 * not change them.
 */
using UnityEngine;

namespace Level
{
    /// <summary>
    /// Created from the asset menu under Pirates/ResourceConfig; each asset is its own set of
    /// values.
    /// </summary>
    [CreateAssetMenu(menuName = "Pirates/ResourceConfig")]
    public class ResourceShop : ScriptableObject
    {
        [SerializeField]
        private int rawCap;

        [SerializeField]
        private int rawExitPrice;

        [SerializeField]
        private int processCap;

        [SerializeField]
        private int processExitPrice;

        [SerializeField]
        private int wareCap;

        [SerializeField]
        private int wareExitPrice;

        public int RawCap
        {
            get
            {
                return (this.rawCap);
            }
        }

        public int RawExitPrice
        {
            get
            {
                return (this.rawExitPrice);
            }
        }

        public int ProcessCap
        {
            get
            {
                return (this.processCap);
            }
        }

        public int ProcessExitPrice
        {
            get
            {
                return (this.processExitPrice);
            }
        }

        public int WareCap
        {
            get
            {
                return (this.wareCap);
            }
        }

        public int WareExitPrice
        {
            get
            {
                return (this.wareExitPrice);
            }
        }
    }
}
