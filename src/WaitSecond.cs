/*
 * Caches Unity yield instructions so coroutines can reuse them: one end-of-frame instance, one
 * fixed-update instance, and WaitForSeconds objects from 0.0 to 10.0 seconds in 0.1-second steps.
 */
using UnityEngine;

public static class WaitSecond
{
    public static WaitForEndOfFrame EndOfFrame;
    public static WaitForFixedUpdate FixedUpdate;
    private static readonly WaitForSeconds[] lists;

    static WaitSecond()
    {
        EndOfFrame = new WaitForEndOfFrame();
        FixedUpdate = new WaitForFixedUpdate();

        lists = new WaitForSeconds[101];
        for (int i = 0, len = lists.Length; i < len; ++i)
            lists[i] = new WaitForSeconds(i * 0.1f);
    }

    public static WaitForSeconds Get(float time)
    {
        if (time <= 0f)
            return null;

        // The time is truncated to tenths. For example, 0.25 gives index 2 (0.2 s) and 10.05 gives
        // index 100, while 10.1 and above get a new instance.
        int ti = (int)(time * 10);
        if (ti < lists.Length)
            return lists[ti];

        return new WaitForSeconds(time);
    }
}
