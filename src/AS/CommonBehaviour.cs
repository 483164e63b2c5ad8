/*
 * Base MonoBehaviour for the AS components. It adds a per-instance component cache, a
 * delayed-action helper built on coroutines, sound shortcuts through SoundManager, and logging and
 * stack-print methods whose bodies are empty. Calls to the log, logf and logs overloads marked
 * Conditional are removed at compile time unless ENABLE_LOG is defined. The unmarked logError,
 * logWarning and logException overloads are still called but do nothing.
 */
namespace AS
{
    using System.Collections;
    using UnityEngine;

    public class CommonBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Created on first use; entries are only added, never removed.
        /// </summary>
        private ArrayList mComponents;

        public void SetEnabled(bool enabled)
        {
            this.enabled = enabled;
        }

        public bool IsEnabled()
        {
            return this.enabled;
        }

        /// <summary>
        /// Returns the first cached entry assignable to T, otherwise asks GetComponent and caches a
        /// non-null result, so a missing component is looked up again on every call; asking for a
        /// base type can return a cached subtype.
        /// </summary>
        public T GetComponentCache<T>() where T : class
        {
            if (this.mComponents == null)
            {
                this.mComponents = new ArrayList();
            }

            for (int i = 0, max = this.mComponents.Count; i < max; ++i)
            {
                if (this.mComponents[i] is T)
                {
                    return this.mComponents[i] as T;
                }
            }

            T component = this.GetComponent<T>();
            if (!object.ReferenceEquals(component, null))
            {
                this.mComponents.Add(component);
            }
            return component;
        }

        public void StopAllCoroutine()
        {
            // Prints the object's name before stopping every coroutine on this behaviour,
            // including those started through Invoke below.
            print("Stop All " + name);
            this.StopAllCoroutines();
        }

        /// <summary>
        /// Unlike MonoBehaviour.Invoke, this takes a delegate and runs it through a coroutine; the
        /// returned Coroutine can be passed to StopCoroutine to cancel it, and deactivating the
        /// GameObject also stops it.
        /// </summary>
        public Coroutine Invoke(System.Action action, float delay)
        {
            return StartCoroutine(EnumeratorUtility.WaitForSecond(action, delay));
        }

        public void PlaySound(FXSound sound)
        {
            PlaySound(sound, 1, false);
        }

        public void PlaySound(FXSound sound, bool use3D)
        {
            PlaySound(sound, 1, use3D);
        }

        /// <summary>
        /// use3D plays at this transform's world position; the shorter overloads pass volume 1.
        /// </summary>
        public void PlaySound(FXSound sound, int volume, bool use3D)
        {
            if (use3D)
            {
                SoundManager.Instance.PlayPos(sound, transform.position, volume);
            }
            else
            {
                SoundManager.Instance.Play(sound, volume);
            }
        }

        #region Extention Methods

        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public void logf(string format, params object[] args)
        {
        }

        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public void log(string text)
        {
        }

        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public void log(string text, Object context)
        {
        }

        public void logError(string text)
        {
        }

        public void logError(string text, Object context)
        {
        }

        public void logWarning(string text)
        {
        }

        public void logWarning(string text, Object context)
        {
        }

        public void logException(System.Exception exception)
        {
        }

        public void logException(System.Exception exception, Object context)
        {
        }

        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public void logf(object format, params object[] args)
        {
        }

        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public void log(object text)
        {
        }

        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public void log(object text, Object context)
        {
        }

        public void logError(object text)
        {
        }

        public void logError(object text, Object context)
        {
        }

        public void logWarning(object text)
        {
        }

        public void logWarning(object text, Object context)
        {
        }

        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public void logs(params object[] text)
        {
        }

        public void printStack()
        {
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
            System.Diagnostics.StackFrame sf = st.GetFrame(1);
        }

        public void printStack(string txt)
        {
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
            System.Diagnostics.StackFrame sf = st.GetFrame(1);
        }

        #endregion Extention Methods

        /// <summary>
        /// For example, a FadeInOut on an object named Fade gives "[FadeInOut] Fade".
        /// </summary>
        public override string ToString()
        {
            return "[" + this.GetType().Name + "] " + name;
        }
    }
}
