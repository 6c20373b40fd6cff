/*
 * Asset-loading operations that callers poll through Update, IsDone and GetAsset. The simulation
 * variant wraps an object it already holds and is done at once. The full variant waits until
 * BundleManager holds a bundle under the given name, then starts an asynchronous load and is done
 * when that load finishes. The manifest variant builds on it and, once the load completes, stores
 * the loaded AssetBundleManifest in AssetBundleManager.
 */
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

        /// <summary>
        /// Returns false because there is nothing to wait for; in the full variants, true means the
        /// operation still needs more Update calls.
        /// </summary>
        public override bool Update ()
        {
            return false;
        }

        public override bool IsDone ()
        {
            return true;
        }

        public override T GetAsset<T> ()
        {
            // The as cast yields null when the held object is not a T.
            return m_SimulatedObject as T;
        }
    }

    /// <summary>
    /// Loads an asset from a bundle that BundleManager has downloaded, once that bundle is there.
    /// </summary>
    public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
    {
        protected string m_AssetBundleName;
        protected string m_AssetName;
        protected System.Type m_Type;
        /// <summary>
        /// Stays null until Update finds the bundle, so it also marks whether the load has started.
        /// </summary>
        protected AssetBundleRequest m_Request = null;

        public AssetBundleLoadAssetOperationFull (string bundleName, string assetName, System.Type type)
        {
            m_AssetBundleName = bundleName;
            m_AssetName = assetName;
            m_Type = type;
        }

        /// <summary>
        /// Null until the request is done.
        /// </summary>
        public override T GetAsset<T> ()
        {
            if (m_Request != null && m_Request.isDone) {
                return m_Request.asset as T;
            } else {
                return null;
            }
        }

        /// <summary>
        /// Returns true while the bundle is not downloaded yet; once it is, starts the asset request and
        /// returns false.
        /// </summary>
        public override bool Update ()
        {
            // A started request is never replaced, so later calls only return false.
            if (m_Request != null) {
                return false;
            }

            AssetBundle bundle = BundleManager.GetBundle (m_AssetBundleName);
            if (bundle != null) {
                m_Request = bundle.LoadAssetAsync (m_AssetName, m_Type);
                return false;
            } else {
                return true;
            }
        }

        public override bool IsDone ()
        {
            return m_Request != null && m_Request.isDone;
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
            // The return value is ignored; the call only starts the request once the bundle
            // exists, and this Update keeps returning true until that request finishes.
            base.Update ();

            if (m_Request != null && m_Request.isDone) {
                AssetBundleManager.AssetBundleManifestObject = GetAsset<AssetBundleManifest> ();
                return false;
            } else {
                return true;
            }
        }
    }
}
