/*
 * Exercises small helper types from the AS namespace with xUnit facts: UString building and
 * formatting, StructArray bounds, MultiKeyDictionary entry creation, component caching, deferred
 * calls, math and colour helpers, and WaitSecond caching. Tests that touch scene objects or
 * coroutines call GameRun.Start first. Time moves only through EngineHost.RunFrame and
 * EngineHost.Run, so every deferred callback is checked after an explicit frame or span of
 * simulated time. The ComponentCacher test clears the global cache at both ends so its entries do
 * not reach other tests.
 */
using System;
using System.Collections.Generic;
using AS;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class LibraryTests
{
    [Fact]
    public void UStringAppendsAndFormats()
    {
        // A zero starting capacity still grows on Append, and the chained call shows that Append
        // returns the same instance.
        var text = new UString(0);
        text.Append("ab").Append('c');
        Assert.Equal("abc", text.ToString());

        text = new UString(4);
        // A capacity of 4 is smaller than the 11 characters of "12-1.5|-307", so the Capacity
        // check proves the buffer grew to fit.
        text.AppendFormat("{0}-{1}|{2}", 12, 1.5f, -307);
        Assert.Equal("12-1.5|-307", text.ToString());
        Assert.True(text.Capacity >= text.Length);

        text = new UString("x=", 2);
        // A null argument is written as the text "null" and a bool as "True", after the "x=" the
        // constructor placed first.
        text.AppendFormat("{0};{1};{2};{3};{4}", -2.25, 0.125m, true, null, 'q');
        Assert.Equal("x=-2.25;0.125;True;null;q", text.ToString());

        text = new UString(3);
        // Only six arguments are given, so {9} has none; the expected text keeps "{9}" as written
        // instead of failing.
        text.AppendFormat("{0} {1} {2} {3} {4} {5} {9}", (byte)255, (short)-7, 9000000000L, (ushort)65535, 4000000000u, ulong.MaxValue);
        Assert.Equal("255 -7 9000000000 65535 4000000000 18446744073709551615 {9}", text.ToString());

        // Capacity 16 with "hello": the indexer changes one char in place and += appends, giving
        // the 11 characters of "jello world".
        text = new UString("hello", 16);
        text[0] = 'j';
        text += " world";
        Assert.Equal("jello world", text.ToString());
        // The cast to string has length 16, the full capacity, while ToString returns only the 11
        // characters of content.
        Assert.Equal(16, ((string)text).Length);
    }

    [Fact]
    public void StructArrayBoundsReadsByLengthAndWritesByTen()
    {
        // Index 1 reads 6 and index 2 throws, so two values, 5 and 6, are readable; writes are
        // accepted up to index 9 and throw at 10.
        var args = new StructArray<int>(2, 5, 6);
        Assert.Equal(6, args[1]);
        Assert.Throws<IndexOutOfRangeException>(() => args[2]);
        args[9] = 4;
        Assert.Throws<IndexOutOfRangeException>(() => args[10] = 1);
    }

    [Fact]
    public void MultiKeyDictionaryIndexerCreatesButContainsKeyDoesNot()
    {
        // ContainsKey only looks and never adds an entry, while reading the indexer with a first
        // key creates an empty inner table for it.
        var table = new MultiKeyDictionary<string, int, string>();
        Assert.False(table.ContainsKey("a", 1));
        Assert.Empty(table);
        table["a"][1] = "one";
        Assert.True(table.ContainsKey("a", 1));
        Assert.False(table.ContainsKey("a", 2));
        Assert.Empty(table["b"]);
        // Reading table["b"] above created its entry, so the count is 2: "a" and "b".
        Assert.Equal(2, table.Count);
    }

    [Fact]
    public void ComponentCacherReusesAndRefreshesDestroyedEntries()
    {
        GameRun.Start();
        ComponentCacher.ClearGlobalCache();
        var go = new GameObject("Cached");
        var image = go.AddComponent<Image>();
        Assert.Same(image, go.GetComponentGlobalCache<Image>());
        Assert.Same(image, ComponentCacher.GetComponent<Image>(go));
        // After DestroyImmediate the cached entry points at a destroyed component, and the next
        // lookup must return the newly added Image instead.
        Object.DestroyImmediate(image);
        var again = go.AddComponent<Image>();
        Assert.Same(again, ComponentCacher.GetComponent<Image>(go));
        Assert.Null(ComponentCacher.GetComponent<Text>(go));
        ComponentCacher.ClearGlobalCache();
    }

    [Fact]
    public void CommonUtilityDelaysRunOnGameManager()
    {
        GameRun.Start();
        int next = 0, delayed = 0, repeated = 0;
        // Invoke defers the call, so nothing runs until the next frame.
        CommonUtility.Invoke(() => next++);
        Assert.Equal(0, next);
        EngineHost.RunFrame();
        Assert.Equal(1, next);

        CommonUtility.InvokeDelay(() => delayed++, 0.25f);
        // With a count of 3 the callback runs three times even though it always returns true.
        CommonUtility.InvokeDelayRepeat(() => ++repeated > 0, 0.1f, 3);
        // After 0.15 s the 0.25 s delay has not elapsed; the next 0.1 s brings the total to 0.25 s
        // and runs it once.
        EngineHost.Run(0.15f);
        Assert.Equal(0, delayed);
        EngineHost.Run(0.1f);
        Assert.Equal(1, delayed);
        EngineHost.Run(1f);
        Assert.Equal(3, repeated);

        int untilFalse = 0;
        // With no count the repeat stops when the callback returns false: calls 1 to 3 return true
        // and the fourth returns false, so the total is 4.
        CommonUtility.InvokeDelayRepeat(() => ++untilFalse < 4, 0.1f);
        EngineHost.Run(1f);
        Assert.Equal(4, untilFalse);

        int stopped = 0;
        var routine = CommonUtility.InvokeDelay(() => stopped++, 0.5f);
        // Stopping the routine also sets the caller's reference to null, and the cancelled
        // callback never runs afterwards.
        CommonUtility.StopCoroutineAndInitialize(ref routine);
        Assert.Null(routine);
        EngineHost.Run(0.6f);
        Assert.Equal(0, stopped);
        Assert.Null(CommonUtility.Invoke(null));
    }

    [Fact]
    public void CommonUtilityMathAndObjects()
    {
        GameRun.Start();
        // Arguments are value, lower and upper bound; with lower 10 above upper 0 the result is
        // 10, so the lower bound is applied last.
        Assert.Equal(10, CommonUtility.MinMax(5, 10, 0));
        Assert.Equal(7, CommonUtility.MinMax(7, 0, 10));
        Assert.Equal(2.5f, CommonUtility.MinMax(9f, 0f, 2.5f));
        Assert.Equal(320f, CommonUtility.ConvertPixelsToDP(640));
        // A quadratic curve at t = 0.5 weights the points 0.25, 0.5 and 0.25: (0,0,0) + (1,1,0) +
        // (1,0,0) = (2,1,0).
        Assert.Equal(new Vector3(2, 1, 0), CommonUtility.BezierCurve(0.5f, Vector3.zero, new Vector3(2, 2, 0), new Vector3(4, 0, 0)));
        // The offset (1,0,0) from the pivot turns 90 degrees about z to (0,1,0), giving (1,2,5); a
        // 1e-4 tolerance absorbs float error.
        var turned = CommonUtility.RotatePointAroundPivot(new Vector3(2, 1, 5), new Vector3(1, 1, 5), new Vector3(0, 0, 90));
        Assert.True(EffectsTests.Distance(turned, new Vector3(1, 2, 5)) < 1e-4f, turned.ToString());

        var mesh = new GameObject("Mesh").AddComponent<MeshRenderer>();
        CommonUtility.SetAlpha(mesh.gameObject, 0.3f);
        Assert.Equal(0.3f, CommonUtility.GetAlpha(mesh.gameObject), 3);
        // The colour goes through the named shader property "_TintColor", and reading back the
        // same name returns it unchanged.
        CommonUtility.SetColor(mesh.gameObject, new Color(1, 0, 0, 1), "_TintColor");
        Assert.Equal(new Color(1, 0, 0, 1), CommonUtility.GetColor(mesh.gameObject, "_TintColor"));
        var image = new GameObject("Image").AddComponent<Image>();
        CommonUtility.SetColor(image.gameObject, new Color(0, 0, 1, 1));
        // SetAlpha on the Image changes only alpha, keeping the blue set just before.
        CommonUtility.SetAlpha(image, 0.5f);
        Assert.Equal(new Color(0, 0, 1, 0.5f), CommonUtility.GetColor(image.gameObject));
    }

    [Fact]
    public void WaitSecondCachesTenthBuckets()
    {
        // Zero and negative durations give null. Nearby durations share one cached object (0.25
        // with 0.2, 10 with 10.05), while 12 s returns a new object on each call.
        Assert.Null(WaitSecond.Get(0f));
        Assert.Null(WaitSecond.Get(-1f));
        Assert.Same(WaitSecond.Get(0.25f), WaitSecond.Get(0.2f));
        Assert.Same(WaitSecond.Get(10f), WaitSecond.Get(10.05f));
        Assert.NotSame(WaitSecond.Get(12f), WaitSecond.Get(12f));
    }
}
