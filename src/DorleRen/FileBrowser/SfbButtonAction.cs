namespace DorleRen.FileBrowser
{
	/// <summary>
	/// What a button of the browser's window does.
	/// </summary>
	public enum SfbButtonAction
	{
		Open, Cancel, Up
	}
}
