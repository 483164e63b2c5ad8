/*
 * Keeps two pools of reusable decoration instances, one built from the object prefab and one from
 * the UI prefab, and hands them out through the two public getters. Start builds both pools once,
 * and each pool gets callbacks for its lifecycle: OnCreate instantiates the prefab under the
 * shared parent and hides it, OnTakeWrapper gives the controller its own wrapper, OnRelease resets
 * it and hides it again, and OnObjectDestroy destroys the GameObject. The getters call Take on a
 * pool field that is only assigned in Start, so they must not be called before Start has run.
 */
using UnityEngine;

namespace AS
{
    // ==================================
    // 꾸미기 아이템 매니저 스크립트
    // ==================================
    public class DecorationItemManager : DontDestroyOnLoadObject<DecorationItemManager>
    {
        // ==================================
        // 변수선언
        // ==================================

        [Header("[꾸미기 프리팹]")]
        [SerializeField]
        private GameObject _ecorationObjectPrefab = null;
        /// <summary>
        /// Prefab for the UI pool; if it lacks a DecorationUIItemController, GetComponent in
        /// OnCreate yields null.
        /// </summary>
        [SerializeField]
        private GameObject _ecorationUItPrefab = null;
        [Header("[오브젝트 생성 위치]")]
        [SerializeField]
        private Transform _objectParentTransform = null;

        /// <summary>
        /// Both pools stay null until CreateObject runs from Start.
        /// </summary>
        private ObjectPool<DecorationObjectItemController> _decorationObjectPool = null;
        private ObjectPool<DecorationUIItemController> _decorationUIPool = null;

        /// <summary>
        /// Both pools share these counts: _defaultCreateCount goes to InitializeCreateCount and
        /// _expandCreateCount to ExpandCreateCount.
        /// </summary>
        [Header("[오브젝트 Pool 생성 관련]")]
        [SerializeField]
        private int _defaultCreateCount = 20;
        [SerializeField]
        private int _expandCreateCount = 2;

        // ==================================
        // 유니티 라이프 사이클
        // ==================================

        private void Start()
        {
            CreateObject();
        }

        // ==================================
        // 함수(일반)
        // ==================================

        void CreateObject()
        {
            _decorationObjectPool = new ObjectPool<DecorationObjectItemController>();
            _decorationObjectPool.InitializeCreateCount = _defaultCreateCount;
            _decorationObjectPool.ExpandCreateCount = _expandCreateCount;
            // Destroys the whole GameObject, not only the controller component.
            _decorationObjectPool.OnObjectDestroy = (value) => { Destroy(value.gameObject); };
            _decorationObjectPool.OnTake = (value) =>
            {
            };
            // Passes the wrapper back to its own controller so the controller holds a reference to
            // the wrapper it was taken through; a null wrapper is skipped.
            _decorationObjectPool.OnTakeWrapper = (wrapper) =>
            {
                if (wrapper != null)
                {
                    wrapper.Value.SetControllerWrapper(wrapper);
                }
            };
            // The Unity bool check skips destroyed objects; the three drag helpers are reset so a
            // reused item starts from a clean move, scale and rotate state.
            _decorationObjectPool.OnRelease = (value) =>
            {
                if (value)
                {
                    value.DragMoveObject.Initialized();
                    value.DragScaleObject.Initialized();
                    value.DragRotateObject.Initialized();
                    value.gameObject.SetActive(false);
                    // Passing false keeps local position, rotation and scale values as they are
                    // under the new parent, matching how OnCreate attaches new items.
                    value.transform.SetParent(_objectParentTransform, false);
                }
            };
            _decorationObjectPool.OnCreate = () =>
            {
                // Instantiated without a parent and then attached with SetParent(false), the same
                // way OnRelease reattaches items.
                GameObject go = Instantiate(_ecorationObjectPrefab);

                if (go)
                {
                    go.transform.SetParent(_objectParentTransform, false);
                    go.SetActive(false);

                    // Returns null if the prefab has no DecorationObjectItemController.
                    return go.GetComponent<DecorationObjectItemController>();
                }

                return null;
            };


            _decorationUIPool = new ObjectPool<DecorationUIItemController>();
            _decorationUIPool.InitializeCreateCount = _defaultCreateCount;
            _decorationUIPool.ExpandCreateCount = _expandCreateCount;
            _decorationUIPool.OnObjectDestroy = (value) => { Destroy(value.gameObject); };
            _decorationUIPool.OnTake = (value) =>
            {
            };
            _decorationUIPool.OnTakeWrapper = (wrapper) =>
            {
                if (wrapper != null)
                {
                    wrapper.Value.SetControllerWrapper(wrapper);
                }
            };
            // The UI release resets only the move helper, and it clears SpeechBubbleText so a
            // reused bubble shows no old text.
            _decorationUIPool.OnRelease = (value) =>
            {
                if (value)
                {
                    value.DragMoveObject.Initialized();
                    value.gameObject.SetActive(false);
                    value.transform.SetParent(_objectParentTransform, false);
                    value.SpeechBubbleText = string.Empty;
                }
            };
            _decorationUIPool.OnCreate = () =>
            {
                GameObject go = Instantiate(_ecorationUItPrefab);

                if (go)
                {
                    go.transform.SetParent(_objectParentTransform, false);
                    go.SetActive(false);

                    return go.GetComponent<DecorationUIItemController>();
                }

                return null;
            };
        }
        // ==================================
        // 함수(외부 호출용)
        // ==================================

        public ObjectPoolWrapper<DecorationObjectItemController> GetDecorationObjectItem()
        {
            // Returns the wrapper rather than the bare controller; the same wrapper is also stored
            // on the controller by OnTakeWrapper.
            return _decorationObjectPool.Take();
        }

        public ObjectPoolWrapper<DecorationUIItemController> GetDecorationUIItem()
        {
            return _decorationUIPool.Take();
        }
    }

}
