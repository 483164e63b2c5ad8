/*
 * Keeps one pool of avatar instances per gender and hands them out on request. Both pools are
 * built in Start from the two serialized prefabs with the same callbacks. A new instance is placed
 * under _avatarParentTransform and deactivated. A released one has its move, scale and rotate drag
 * state reset and its parts removed, then is deactivated and reparented under that same transform.
 * A destroyed one has its GameObject destroyed. GetAvatar takes from the pool for the given gender
 * and returns the pool wrapper rather than the bare controller.
 */
using UnityEngine;

namespace AS
{
    public class AvatarManager : DontDestroyOnLoadObject<AvatarManager>
    {
        [Header("[아바타 오브젝트]")]
        [SerializeField]
        private GameObject _avatarMale;
        [SerializeField]
        private GameObject _avatarFeMale;

        [Header("[아바타 오브젝트 생성 위치]")]
        [SerializeField]
        private Transform _avatarParentTransform;

        /// <summary>
        /// Both pools stay null until Start runs CreateAvatarObject, so GetAvatar called before
        /// that dereferences null.
        /// </summary>
        private ObjectPool<AvatarController> _avatarMalePool;
        private ObjectPool<AvatarController> _avatarFeMalePool;

        [Header("[아바타 오브젝트 Pool 생성 관련]")]
        [SerializeField]
        private int _defaultCreateCount = 2;
        [SerializeField]
        private int _expandCreateCount = 1;

        private void Start()
        {
            CreateAvatarObject();
        }

        private void CreateAvatarObject()
        {
            _avatarMalePool = new ObjectPool<AvatarController>
            {
                InitializeCreateCount = _defaultCreateCount,
                ExpandCreateCount = _expandCreateCount,
                OnObjectDestroy = (value) => {
                    Destroy(value.gameObject);
                },
                OnTake = (value) =>
                {
                },
                OnTakeWrapper = (wrapper) =>
                {
                    // Hands the controller the wrapper it was taken in, so the controller holds
                    // its own pool handle.
                    if (wrapper != null)
                        wrapper.Value.SetAvatarControllerWrapper(wrapper);
                },
                OnRelease = (value) => {

                    // Unity's bool conversion is false for null and destroyed objects, so
                    // releasing one of those does nothing.
                    if(value)
                    {
                        value.DragMoveObject.Initialized();
                        value.DragScaleObject.Initialized();
                        value.DragRotateObject.Initialized();

                        value.RemoveAllParts();

                        value.gameObject.SetActive(false);
                        // With worldPositionStays false the avatar keeps its local position,
                        // rotation and scale under the parent instead of having them recomputed to
                        // hold its world pose.
                        value.transform.SetParent(_avatarParentTransform, false); 
                    }
                },
                OnCreate = (() => {
                    GameObject go = Instantiate(_avatarMale);

                    if (go)
                    {
                        go.transform.SetParent(_avatarParentTransform, false);

                        go.SetActive(false);

                        // Returns null if the instantiated prefab root has no AvatarController
                        // component.
                        return go.GetComponent<AvatarController>();
                    }

                    return null;
                })
            };

            _avatarFeMalePool = new ObjectPool<AvatarController>
            {
                InitializeCreateCount = _defaultCreateCount,
                ExpandCreateCount = _expandCreateCount,
                OnObjectDestroy = (value) => {
                    Destroy(value.gameObject);
                },
                OnTake = (value) =>
                {
                },
                OnTakeWrapper = (wrapper) =>
                {
                    if (wrapper != null)
                        wrapper.Value.SetAvatarControllerWrapper(wrapper);
                },
                OnRelease = (value) => {

                    if (value)
                    {
                        value.DragMoveObject.Initialized();
                        value.DragScaleObject.Initialized();
                        value.DragRotateObject.Initialized();

                        value.RemoveAllParts();

                        value.gameObject.SetActive(false);
                        value.transform.SetParent(_avatarParentTransform, false);
                    }
                },
                OnCreate = (() => {
                    GameObject go = Instantiate(_avatarFeMale);

                    if (go)
                    {
                        go.transform.SetParent(_avatarParentTransform, false);

                        go.SetActive(false);

                        return go.GetComponent<AvatarController>();
                    }

                    return null;
                })
            };
        }

        public ObjectPoolWrapper<AvatarController> GetAvatar(Gender gender)
        {
            // Any Gender value other than Male or Female yields null without touching either pool.
            if (gender == Gender.Male)
            {
                return _avatarMalePool.Take();
            }
            else if (gender == Gender.Female)
            {
                return _avatarFeMalePool.Take();
            }

            return null;
        }
    }
}
