namespace Belmera.Game.Common
{
}

namespace Belmera.Game.LevelObject.Components.Storage
{
}

namespace Belmera.Common.Sights
{
}

namespace Belmera.Common.Timers
{
}

namespace Belmera.Game.Conditions
{
}

namespace Belmera.Game.LevelObject.Inventory
{
}

namespace Belmera.Game.LevelObject.StateMachine
{
}

namespace Belmera.Game.LevelSaving
{
}

namespace Belmera.Game.LevelSaving.PersistantState
{
}

namespace Belmera.Game.Settings
{
}

namespace Belmera.Game.UI.Windows.Settings.Elements
{
}

namespace Belmera.Utils.Tween
{
}

namespace Belmera.Game.LevelObject.Turret
{
}

namespace Belmera.Game.LevelObject.Turret.Capture
{
}

namespace Belmera.Game.LevelObject.Components.TextComponent
{
}

namespace UI
{
}

namespace Belmera.Common.View
{
}

namespace Belmera.Common.Json
{
}

namespace Belmera.Common.Resource
{
}

namespace Belmera.Utils.Debug
{
}

namespace Belmera.Game.Selecting.SelectedTarget
{
}

namespace Belmera.Game.Players.CurrentPlayer
{
}

namespace Belmera.Game.LevelObject.Components.ResourseStorage
{
}

namespace Belmera.Game.LevelObject.Components.ResourceValueWorker
{
}

namespace Belmera.Platform
{
}

namespace Belmera.Constants
{
}

namespace Context
{
}
