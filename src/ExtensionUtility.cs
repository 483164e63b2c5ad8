using System;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// Value and delegate extensions shared by global and AS code.
/// </summary>
public static class ExtensionUtility
{
    public static Color SetAlpha(this Color c, float a)
    {
        c.a = a;
        return c;
    }

    public static Color Set(this Color c, float r, float g, float b, float a)
    {
        return new Color(r, g, b, a);
    }

    public static Vector3 SetX(this Vector3 v, float x)
    {
        v.x = x;
        return v;
    }

    public static Vector3 SetY(this Vector3 v, float y)
    {
        v.y = y;
        return v;
    }

    public static Vector3 SetZ(this Vector3 v, float z)
    {
        v.z = z;
        return v;
    }

    public static Vector3 SetXY(this Vector3 v, float value)
    {
        v.x = value;
        v.y = value;
        return v;
    }

    // True when the world rects of the two transforms overlap.
    public static bool Overlaps(this RectTransform a, RectTransform b)
    {
        Vector3[] ca = new Vector3[4];
        Vector3[] cb = new Vector3[4];
        a.GetWorldCorners(ca);
        b.GetWorldCorners(cb);
        // Corner 0 is bottom-left, corner 2 top-right.
        return ca[0].x < cb[2].x && cb[0].x < ca[2].x && ca[0].y < cb[2].y && cb[0].y < ca[2].y;
    }

    public static bool IsValid(this Delegate d)
    {
        return d != null;
    }

    /// <summary>
    /// Invokes each entry of the delegate unless its target is a destroyed Unity object.
    /// </summary>
    public static void ValidInvoke(this Delegate d, params object[] args)
    {
        if (d == null)
        {
            return;
        }

        foreach (Delegate entry in d.GetInvocationList())
        {
            UnityEngine.Object target = entry.Target as UnityEngine.Object;
            if (!ReferenceEquals(target, null) && target == null)
            {
                continue;
            }

            try
            {
                entry.DynamicInvoke(args);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
