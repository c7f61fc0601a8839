/*
 * Downloads an asset bundle through Unity's cache-aware WWW loader and lets other code poll its
 * progress. downloadAssetBundle is a coroutine that stores its request in the shared static www
 * field, so Progress reports on whichever download started last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class AssetBundleManager
{
    public static WWW www = null;
    public static IEnumerator downloadAssetBundle(string url, int version)
    {
        string keyName = url + version.ToString();
        using (www = WWW.LoadFromCacheOrDownload(url, version))
        {
            yield return www;
            if (www.error != null)
                throw new System.Exception("WWW download: " + www.error);

        } // memory is freed from the web stream here
    }

    public static float Progress()
    {
        if (www != null)
        {
            return www.progress;
        }

        // -1 signals that no download has been started yet.
        return -1;
    }

    public static bool CheckBundleCacheStatus(string url, int version, bool load)
    {
        return true;
    }
}
