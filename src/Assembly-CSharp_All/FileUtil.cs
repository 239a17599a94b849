using UnityEngine;

public static class FileUtil
{
    // URL prefix of the StreamingAssets folder, for WWW.
    public static string streamingAssetPath
    {
        get { return "file://" + Application.streamingAssetsPath + "/"; }
    }
}
