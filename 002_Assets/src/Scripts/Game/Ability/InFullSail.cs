/*
 * An ability with no behavior beyond BaseAbility; bonuses and timings come from its serialized
 * fields.
 */
namespace Ability
{
    public class InFullSail : BaseAbility
    {
    }
}
