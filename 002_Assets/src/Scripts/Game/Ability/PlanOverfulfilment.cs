/*
 * Adds nothing to BaseAbility; bonuses, cooldown and sprites are set on its serialized fields.
 */
namespace Ability
{
    public class PlanOverfulfilment : BaseAbility
    {
    }
}
