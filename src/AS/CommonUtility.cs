/*
 * Static helpers for deferred calls, colour and alpha changes, layers, clamping, curves and file
 * deletion. All coroutine scheduling goes through StartCoroutine, which runs the iterators on
 * GameManager.Instance, so that object must exist and stay active for deferred actions to fire.
 * Each public Invoke variant returns null for a null action; otherwise it pairs with a private
 * iterator that waits and then calls the action. The returned Coroutine can be passed to
 * StopCoroutine or StopCoroutineAndInitialize to cancel it. The colour helpers prefer a Renderer's
 * material and fall back to a UI Graphic on the same object.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AS
{
    public class CommonUtility
    {
        /// <summary>
        /// Shared yield instructions that every coroutine reuses, so a wait does not allocate a new
        /// instance each time.
        /// </summary>
        public static WaitForEndOfFrame WaitForEndOfFrame = new WaitForEndOfFrame();
        public static WaitForFixedUpdate WaitForFixedUpdate = new WaitForFixedUpdate();

        public static Coroutine Invoke(Action action, InvokeDelayType type = InvokeDelayType.NextFrame)
        {
            if (action == null)
            {
                return null;
            }

            return StartCoroutine(_invoke(action, type));
        }

        static IEnumerator _invoke(Action action, InvokeDelayType type)
        {
            // Unity runs a coroutine synchronously up to its first yield, so a type that hits the
            // default case invokes the action inside the StartCoroutine call rather than later.
            switch (type)
            {
                case InvokeDelayType.EndOfFrame:
                    yield return WaitForEndOfFrame;
                    break;

                case InvokeDelayType.FixedUpdate:
                    yield return WaitForFixedUpdate;
                    break;

                case InvokeDelayType.NextFrame:
                    yield return null;
                    break;

                default:
                    break;
            }

            action.Invoke();
        }

        public static Coroutine Invoke(Action action, int skipFrame)
        {
            if (action == null)
            {
                return null;
            }

            return StartCoroutine(_invoke(action, skipFrame));
        }

        static IEnumerator _invoke(Action action, int skipFrame)
        {
            // With skipFrame 0 or negative the loop never yields and the action runs during
            // StartCoroutine; skipFrame 3 waits three frames first.
            for (int seek = 0; seek < skipFrame; seek++)
            {
                yield return null;
            }

            action.Invoke();
        }

        public static Coroutine InvokeDelay(Action action, float delay = 0f)
        {
            if (action == null)
            {
                return null;
            }

            return StartCoroutine(_invokeDelay(action, delay));
        }

        static IEnumerator _invokeDelay(Action action, float delay)
        {
            yield return WaitSecond.Get(delay);
            action.Invoke();
        }
        public static Coroutine InvokeDelayRepeat(System.Func<bool> action, float delay = 0f, int count = 0)
        {
            if (action == null)
            {
                return null;
            }
            // A positive count bounds the repeats; zero or negative selects the unbounded loop,
            // which stops only when the action returns false or the coroutine is stopped.
            if (count > 0)
                return StartCoroutine(_invokeDelayRepeat(action, delay,count));

            return StartCoroutine(_invokeDelayRepeat(action, delay));
        }

        static IEnumerator _invokeDelayRepeat(System.Func<bool> action, float delay)
        {
            // The wait comes before each call, so the first invocation happens after one delay,
            // not immediately.
            do
            {
                yield return WaitSecond.Get(delay);

            } while (action.Invoke());
        }
        static IEnumerator _invokeDelayRepeat(System.Func<bool> action, float delay ,int count)
        {
            // Example with delay 1 and count 3: calls happen at about 1, 2 and 3 seconds, ending
            // early at the first false.
            for (int i = 0; i < count; i++)
            {
                yield return WaitSecond.Get(delay);

                if (action.Invoke() == false)
                    break;
            }
        }

        public static Coroutine StartCoroutine(IEnumerator coroutine)
        {
            return GameManager.Instance.StartCoroutine(coroutine);
        }

        public static void StopCoroutine(Coroutine coroutine)
        {
            GameManager.Instance.StopCoroutine(coroutine);
        }

        public static void StopCoroutineAndInitialize(ref Coroutine coroutine)
        {
            // Setting the reference to null lets callers treat null as "not running" and call this
            // again without a second stop.
            if (coroutine != null)
            {
                GameManager.Instance.StopCoroutine(coroutine);
            }

            coroutine = null;
        }

        public static void SetAlpha(GameObject go, float alpha)
        {
            var renderer = go.GetComponent<Renderer>();
            if (renderer)
            {
                // Reading Renderer.material gives the renderer its own material instance, so the
                // change affects only this object; without a Renderer the object must carry a UI
                // Graphic.
                Material material = renderer.material;
                Color color = material.color;
                color.a = alpha;
                material.color = color;
            }
            else
            {
                UnityEngine.UI.Graphic graphic = go.GetComponent<UnityEngine.UI.Graphic>();
                Color color = graphic.color;
                color.a = alpha;
                graphic.color = color;
            }
        }

        public static void SetAlpha(UnityEngine.UI.Graphic graphic, float alpha)
        {
            Color color = graphic.color;
            color.a = alpha;
            graphic.color = color;
        }

        public static float GetAlpha(GameObject go)
        {
            var renderer = go.GetComponent<Renderer>();
            if (renderer)
            {
                Material material = renderer.material;
                return material.color.a;
            }

            UnityEngine.UI.Graphic graphic = go.GetComponent<UnityEngine.UI.Graphic>();
            return graphic.color.a;
        }

        public static void SetColor(GameObject go, Color color, string target = null)
        {
            Renderer renderer = go.GetComponent<Renderer>();
            if (renderer)
            {
                Material material = renderer.material;
                // A null target sets the material's main colour; otherwise target names a shader
                // colour property. A UI Graphic ignores target.
                if (target == null)
                {
                    material.color = color;
                }
                else
                {
                    material.SetColor(target, color);
                }
            }
            else
            {
                UnityEngine.UI.Graphic graphic = go.GetComponent<UnityEngine.UI.Graphic>();
                graphic.color = color;
            }
        }

        public static Color GetColor(GameObject go, string target = null)
        {
            Renderer renderer = go.GetComponent<Renderer>();
            if (renderer)
            {
                Material material = renderer.material;
                if (target == null)
                {
                    return material.color;
                }
                else
                {
                    return material.GetColor(target);
                }
            }
            else
            {
                UnityEngine.UI.Graphic graphic = go.GetComponent<UnityEngine.UI.Graphic>();
                return graphic.color;
            }
        }

        public static Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
        {
            // Moves the point into pivot space, rotates it by the Euler angles and moves it back.
            // Example: point (1,0,0), pivot at the origin and angles (0,90,0) give (0,0,-1).
            return Quaternion.Euler(angles) * (point - pivot) + pivot;
        }
        public static void SetActive(GameObject obj, bool active)
        {
            if(obj)
            obj.SetActive(active);
        }

        public static void SetActive(GameObject[] obj, bool active)
        {
            if (obj != null)
            {
                for (int i = 0; i < obj.Length; ++i)
                {
                    obj[i].SetActive(active);
                }
            }
        }
        public static int MinMax(int value, int min, int max)
        {
            // Clamps value into [min, max]: MinMax(15, 0, 10) is 10, and if min exceeds max the
            // result is min.
            return Math.Max(min, Math.Min(max, value));
        }
        public static float MinMax(float value, float min, float max)
        {
            return Math.Max(min, Math.Min(max, value));
        }
        public static decimal MinMax(decimal value, decimal min, decimal max)
        {
            return Math.Max(min, Math.Min(max, value));
        }
        public static void DestroyClearTag()
        {
            int curCount = 0;
            // FindGameObjectsWithTag returns only active objects, and DestroyImmediate removes
            // each one at once rather than at the end of the frame.
            var clearObjects = GameObject.FindGameObjectsWithTag("ClearObject");
            for (int i = 0; i < clearObjects.Length; i++)
            {
                GameObject.DestroyImmediate(clearObjects[i]);
                curCount++;
            }
            Debug.Log("<color=cyan>Destroy ClearObject " + curCount + "</color>");
        }


        public static void DeleteFile(string path)
        {
            // Checking existence first makes deleting an absent file a no-op.
            if (File.Exists(path))
                File.Delete(path);
        }
        public static int GetLayerIndex(string layerName)
        {
            return LayerMask.NameToLayer(layerName);
        }
        public static void SetLayer(GameObject obj, int layerIndex, bool child = false)
        {
            if (!obj)
                return;

            obj.layer = layerIndex;
            if (child)
            {
                // GetComponentsInChildren includes obj's own Transform and, by default, only
                // active descendants; the recursive calls pass child as false, so each object is
                // set once.
                Transform[] childs = obj.GetComponentsInChildren<Transform>();
                for (int i = 0; i < childs.Length; ++i)
                {
                    SetLayer(childs[i].gameObject, layerIndex);
                }
            }
        }


        /// <summary>
        /// An instance iterator, unlike the static helpers, so the caller must start it, for
        /// example with StartCoroutine. It polls isDone once per frame and then calls exactly one
        /// callback; a null or empty error counts as success.
        /// </summary>
        public IEnumerator DownloadString(string path, Action<string> doneCallback, Action<string> errorCallback)
        {
            using (WWW www = new WWW(path))
            {
                while (!www.isDone)
                {
                    yield return null;
                }

                if (string.IsNullOrEmpty(www.error))
                {
                    doneCallback(www.text);
                }
                else
                {
                    errorCallback(www.error);
                }
            }
        }

        public static Vector3 BezierCurve(float t, Vector3 p0, Vector3 p1)
        {
            // (1-t)P0 + tP1 = P0 - tP0 + tP1; 
            return (1.0f - t) * p0 + t * p1;
        }

        // 2차
        public static Vector3 BezierCurve(float t, Vector3 p0, Vector3 p1, Vector3 p2)
        {
            // Quadratic curve by de Casteljau: lerp along each edge, then lerp between the two
            // results. Example: t 0.5 with (0,0,0), (1,1,0), (2,0,0) gives (1,0.5,0). t is not
            // clamped.
            Vector3 q0 = BezierCurve(t, p0, p1);
            Vector3 q1 = BezierCurve(t, p1, p2);
            return BezierCurve(t, q0, q1);
        }

        public static float ConvertPixelsToDP(float pixels)
        {
            // Uses 160 dpi as the baseline, so at 320 dpi, 100 pixels becomes 50.
            return pixels / (Screen.dpi / 160f);
        }
    }
}
