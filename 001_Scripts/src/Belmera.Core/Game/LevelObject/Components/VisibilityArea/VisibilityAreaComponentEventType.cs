namespace Belmera.Game.LevelObject.Components.VisibilityArea
{
	/// <summary>
	/// Two subtypes; their values 0 and 1 follow declaration order.
	/// </summary>
	public enum VisibilityAreaComponentEventType
	{
		Activate,
		Diactivate
	}
}
