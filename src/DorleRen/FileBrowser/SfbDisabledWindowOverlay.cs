/*
 * Overlay that catches pointer input over a disabled window. The empty down, up and drag handlers
 * claim those events, and a click is forwarded to the browser of the parent SfbWindow.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace DorleRen.FileBrowser
{
	public class SfbDisabledWindowOverlay : MonoBehaviour, IDragHandler, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
	{
		#region Private Variables
		private SfbInternal fileBrowser;
		#endregion

		#region Unity Methods
		void Start ()
		{
			// The browser is cached once here, so clicks before Start run find it unset.
			fileBrowser = GetComponentInParent<SfbWindow> ().fileBrowser;
		}
		#endregion
		
		#region Public Methods (EventSystems override)
		public void OnPointerDown (PointerEventData eventData)
		{

		}
		
		public void OnPointerUp (PointerEventData eventData)
		{
			
		}
		
		public void OnDrag (PointerEventData eventData)
		{
			
		}
		
		public void OnPointerClick (PointerEventData eventData)
		{
			fileBrowser.ListenerDisabledWindowPanel ();
		}
		#endregion
	}
}
