namespace Belmera.Common
{
	/// <summary>
	/// Process-wide static flag, shared by every scene and level.
	/// </summary>
	public static class Cheats
	{
		public static bool Enabled { get; set; }
	}
}
