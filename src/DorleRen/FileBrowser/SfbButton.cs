/*
 * Connects a UI button to the file browser of its parent SfbWindow. SetListeners looks up that
 * browser and hands it this button together with the serialized action.
 */
#region Includes
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
#endregion

namespace DorleRen.FileBrowser
{
	[RequireComponent(typeof(Button))]
	public class SfbButton : MonoBehaviour, IDragHandler
	{
		#region Public Variables
		[SerializeField]
		public SfbButtonAction action;
		#endregion
		
		#region Public Methods
		/// <summary>
		/// The empty handler makes this object the receiver of drag events, so they are not passed
		/// on to its parents.
		/// </summary>
		public void OnDrag(PointerEventData eventData) 
		{ }

		public void SetListeners()
		{
			// Get the main script
			SfbInternal browserMain = GetComponentInParent <SfbWindow>().fileBrowser;

			// The button is left without listeners when the parent window has no browser.
			if (browserMain == null)
			{
				return;
			}
			
			// Set the button event listeners
			Button thisButton = GetComponent<Button> ();
			browserMain.SetButtonListeners (thisButton, action);
		}
		#endregion
	}
}
