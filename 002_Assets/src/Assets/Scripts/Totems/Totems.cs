namespace Totems
{
    /// <summary>
    /// Kinds of totem. The names match totem classes such as TotemBan and TotemDarkness.
    /// </summary>
    public enum Totems
    {
        TotemDeceleration,
        TotemBan,
        TotemDarkness,
        TotemFear
    }
}
