// Stand-in for Modern UI Pack: its namespace, only imported by the game.
namespace Michsky.UI.ModernUIPack
{
    internal static class ModernUIPackNamespace
    {
    }
}
