namespace Belmera.Game.Common
{
}

namespace Belmera.Game.LevelObject.Components.Storage
{
}
