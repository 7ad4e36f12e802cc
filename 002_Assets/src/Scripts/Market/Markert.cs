namespace Markert
{
    /// <summary>
    /// Market category. It picks which cap and exit price from ResourceShop a container uses.
    /// </summary>
    public enum Markert
    {
        Raw,
        Process,
        Ware
    }
}
