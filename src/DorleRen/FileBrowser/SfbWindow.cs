#region Includes
using UnityEngine;
#endregion

namespace DorleRen.FileBrowser
{
	/// <summary>
	/// The browser's window; its buttons and overlay find the browser that runs it here.
	/// </summary>
	public class SfbWindow : MonoBehaviour
	{
		#region Public Variables
		public SfbInternal fileBrowser;
		#endregion
	}
}
