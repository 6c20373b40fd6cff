using UnityEngine;
using System.Collections.Generic;

namespace AssetBundles
{
	/// <summary>
	/// Runs the asset load operations in progress: each frame it calls their Update until it returns false.
	/// </summary>
	public class AssetBundleManager : MonoBehaviour
	{
		static List<AssetBundleLoadOperation> m_InProgressOperations = new List<AssetBundleLoadOperation> ();

		public static AssetBundleManifest AssetBundleManifestObject { get; set; }

		/// <summary>
		/// Takes the operation into those in progress and returns it, for the caller to yield on.
		/// </summary>
		public static T AddOperation<T> (T operation) where T : AssetBundleLoadOperation
		{
			m_InProgressOperations.Add (operation);
			return operation;
		}

		void Update ()
		{
			for (int i = 0; i < m_InProgressOperations.Count; i++)
			{
				if (!m_InProgressOperations[i].Update ())
				{
					m_InProgressOperations.RemoveAt (i);
					i--;
				}
			}
		}
	}
}
