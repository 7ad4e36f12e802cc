/*
 * Subtype of BaseUnloced_lvl that adds nothing and can be used as its own component type.
 */
namespace Achieves
{
    public class HiddenObjectUnloced : BaseUnloced_lvl
    {
    }
}
