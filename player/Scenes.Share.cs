using AS;
using UnityEngine;

public static partial class Scenes
{
    static void BuildMainShare()
    {
        // The capture overlay: its flash fades in and out over 0.2 s each way.
        var screenShot = Add<ScreenShotUI>();
        Set(screenShot, "_captureBGAniTime", 0.2f);

        // The review prompt stays closed until the tenth capture button press opens it.
        Add<ReviewPop>().gameObject.SetActive(false);
    }
}
