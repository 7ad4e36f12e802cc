/*
 * Declares an empty marker interface for level object components.
 */
namespace Belmera.Game.LevelObject.Components
{
	public interface IBaseComponent
	{
	}
}
