namespace SeaBattle
{
    public enum EnumActionSeaButtle
    {
        Shot_Hole,
        Ship_Fire,
        Blocage,
        Shipboard_Hole,
        Flood,
        Grapnel
    }
}
