using System;
using System.Collections;

namespace cyberio
{
    public class AssetBundleController
    {
        public static bool CheckCachedVersionUpToDate(string bundleName, bool showPrompt = true)
        {
            throw new NotImplementedException();
        }

        public static IEnumerator GetAssetBundleFromCacheOrDownload(bool isPrefabBundle, int version, string bundleName, bool showPrompt, bool loadScene)
        {
            throw new NotImplementedException();
        }

        public static IEnumerator GetMatchSceneAssetBundle(string bundleName, bool background)
        {
            throw new NotImplementedException();
        }
    }
}
