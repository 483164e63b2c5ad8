/*
 * Keeps one persistent instance per T: the first Awake stores its T component in a static field,
 * detaches from its parent and survives scene loads, and any later copy destroys its whole
 * GameObject immediately.
 */
namespace AS
{
    using UnityEngine;

    public class DontDestroyOnLoadObject<T> : CommonBehaviour where T : UnityEngine.Component
    {
        private static T _instance;

        public static T Instance
        {
            get { return _instance; }
        }

        protected virtual void Awake()
        {
            if (DontDestroyOnLoadObject<T>._instance != null && !object.ReferenceEquals(this, DontDestroyOnLoadObject<T>._instance))
            {
                Object.DestroyImmediate(this.gameObject);
                return;
            }
            DontDestroyOnLoadObject<T>._instance = this.gameObject.GetComponent<T>();
            if (this.transform.parent)
            {
                // DontDestroyOnLoad applies only to root objects, hence the detach.
                this.transform.parent = null;
            }
            Object.DontDestroyOnLoad(this);
        }
    }
}
