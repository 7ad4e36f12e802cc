/*
 * Subtype of BaseUnloced_lvl that adds nothing, so BaseAchieves can find this popup by type.
 */
namespace Achieves
{
    public class AchievesUnloced : BaseUnloced_lvl
    {
    }
}
