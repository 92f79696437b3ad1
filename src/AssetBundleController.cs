using System;
using System.Collections;
using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// The prefab ("prefabs_19") and match-scene ("match_19") bundles. The code names no place to fetch
    /// them from and none is here: a bundle is never downloaded, UI.prefabAssetBundle and
    /// UI.matchSceneBundle keep what they hold, and the screens come from Resources
    /// (UI.LoadScreenFromAssetBundleOrResources).
    /// </summary>
    public class AssetBundleController
    {
        // Up to date when the bundle is loaded; without one, the callers prompt for the download.
        public static bool CheckCachedVersionUpToDate(string bundleName, bool showPrompt = true)
        {
            return Bundle(bundleName) != null;
        }

        public static IEnumerator GetAssetBundleFromCacheOrDownload(bool isPrefabBundle, int version, string bundleName, bool showPrompt, bool loadScene)
        {
            if (Bundle(bundleName) == null)
            {
                Debug.Log("Asset bundle " + bundleName + " is not available - nothing to download it from");
            }
            yield break;
        }

        public static IEnumerator GetMatchSceneAssetBundle(string bundleName, bool background)
        {
            return GetAssetBundleFromCacheOrDownload(false, -1, bundleName, !background, false);
        }

        static AssetBundle Bundle(string bundleName)
        {
            return bundleName.StartsWith("match") ? UI.matchSceneBundle : UI.prefabAssetBundle;
        }
    }
}
