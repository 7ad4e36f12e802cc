/*
 * Eight kinds of tutorial event; Show is zero and so the default.
 */
namespace Level.Tutorial
{
    public enum TutorialEventType
    {
        Show,
        Hide,
        Click,
        OpenWindow,
        FlyResource,
        FlyMoveCamera,
        ClickToMarketBuy,
        BattleShip
    }
}
