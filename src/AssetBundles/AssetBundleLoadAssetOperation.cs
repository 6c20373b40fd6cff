using UnityEngine;

namespace AssetBundles
{	
    public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        abstract public T GetAsset<T>() where T : Object;
    }

    public class AssetBundleLoadAssetOperationSimulation : AssetBundleLoadAssetOperation
    {
        Object m_SimulatedObject;

        public AssetBundleLoadAssetOperationSimulation (Object simulatedObject)
        {
            m_SimulatedObject = simulatedObject;
        }

        public override bool Update ()
        {
            return false;
        }

        /// <summary>
        /// Always done, so a coroutine yielding on it never waits.
        /// </summary>
        public override bool IsDone ()
        {
            return true;
        }
    }

    public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
    {
        public AssetBundleLoadManifestOperation (string bundleName, string assetName, System.Type type)
            : base (bundleName, assetName, type)
        {
        }

        public override bool Update ()
        {
            base.Update ();

            // Publishes the manifest to AssetBundleManager once the request finishes, then returns
            // false to stop updating. Returning true keeps the operation running.
            if (m_Request != null && m_Request.isDone) {
                AssetBundleManager.AssetBundleManifestObject = GetAsset<AssetBundleManifest> ();
                return false;
            } else {
                return true;
            }
        }
    }
}
