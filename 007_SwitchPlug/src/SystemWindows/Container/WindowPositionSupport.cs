namespace SwitchPlug.SystemWindows.Container
{
	/// <summary>
	/// Private constructor, no members; nothing can create it.
	/// </summary>
	internal class WindowPositionSupport
	{
		private WindowPositionSupport()
		{
		}
	}
}
