using AS;
using UnityEngine;

public static partial class Scenes
{
    static void BuildTitleLogin()
    {
        // The download progress and its three help pages (BUNDLE_DOWNLOAD_GUIDE_1..3).
        var progress = Add<ProgressUI>();
        Set(progress, "_helpImageCount", 3);
        Set(progress, "_moveX", 720f);
        Inside(progress, "_loginProcessUIGroup", "_downloadText", "_downloadGauge", "_moveObject", "_leftButton", "_rightButton", "_descriptionText");
    }
}
