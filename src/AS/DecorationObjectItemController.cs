/*
 * Controls one draggable decoration item, either a vehicle or a pet, on the decoration screen.
 * Awake hooks the drag callbacks, and DragBegin and OnClickObject run the same steps: re-parent,
 * take a new z from the list controller, close open menus and mark this object selected. SetItem
 * builds the item's model and places it under the vehicle or pet transform by item type.
 * DeleteObject destroys the model and returns the wrapper to its pool, and it also runs from
 * OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    public class DecorationObjectItemController : CommonBehaviour
    {
        [Header("[Drag 관련]")]
        public DragMoveDecorationObject DragMoveObject = null;
        public DragScaleDecorationObject DragScaleObject = null;
        public DragRotateDecorationObject DragRotateObject = null;

        [Header("[오브젝트의 부모 Transform]")]
        [SerializeField]
        Transform _vehicleObjectParentTransform = null;
        [SerializeField]
        Transform _petObjectParentTransform = null;

        //Drag 범위
        [Header("[Drag Image RectTransform]")]
        [SerializeField]
        RectTransform _dragRectTransform = null;


        //Item 정보
        int _itemIndex = 0;
        /// <summary>
        /// Given through SetControllerWrapper; releasing it in DeleteObject returns this controller
        /// to its pool.
        /// </summary>
        ObjectPoolWrapper<DecorationObjectItemController> _wrapper = null;
        GameObject _currentDecorationItem = null;
        Transform _parentTransform = null;

        /// <summary>
        /// Scale and rotation are held by the drag components, and these properties only forward to
        /// them.
        /// </summary>
        public Vector3 CurrentScale
        {
            get { return DragScaleObject.CurrentScale; }
            set { DragScaleObject.CurrentScale = value; }
        }

        public Quaternion CurrentRotate
        {
            get { return DragRotateObject.CurrentRotation; }
            set { DragRotateObject.CurrentRotation = value; }
        }

        /// <summary>
        /// DragEnd is subscribed but does nothing.
        /// </summary>
        void Awake()
        {
            DragMoveObject.DragBeginCallback += DragBegin;
            DragMoveObject.DragEndCallback += DragEnd;
            DragMoveObject.DeleteCallback += DeleteCallback;
        }

        /// <summary>
        /// Releases the wrapper if it is still held when the object is destroyed.
        /// </summary>
        void OnDestroy()
        {
            DeleteObject();
        }

        void DragBegin()
        {
            //Sibling. Order 순서 변경
            if (_parentTransform)
            {
                transform.SetParent(_parentTransform, false);
            }

            if (DecorationObjectListController.Instance)
            {
                // Takes the next z value from the list controller and applies it to this object.
                float zValue = DecorationObjectListController.Instance.GetNextZValue();
                DecorationObjectListController.Instance.ChangeZValue(gameObject, zValue);
            }

            if (DecorationObjectListController.Instance)
            {
                DecorationObjectListController.Instance.InitCreatePosition();
            }

            //Object 원하는 곳에 적용 할 수 있도록 하楣?메뉴 닫기
            if (BottomIconScrollController.Instance.IsOpen)
            {
                BottomIconScrollController.Instance.DisAppearAction();
            }

            // The drag hint is shown while ShowInstanceMessage is true and then the flag is
            // cleared, so it does not repeat until the flag is set again.
            if (ThumbnailUI.Instance.IsOpen)
            {
                if (GlobalValueUtility.ShowInstanceMessage)
                {
                    InstanceMessageUtility.SetInstanceMessage(LanguageUtility.GetDescription("3D_OBJECT_DRAG_MESSAGE"), Vector3.zero);
                    GlobalValueUtility.ShowInstanceMessage = false;
                }
                ThumbnailUI.Instance.DisAppearAction();
            }

            MainIconUI.Instance.SetEnableTopIcon(true);
            MainIconUI.Instance.SetDefaultIconEnable(false);

            DecorationObjectListController.Instance.SetSelectObject(gameObject);
        }

        void DragEnd()
        {

        }

        public void SetDragSize(Vector2 size)
        {
           _dragRectTransform.sizeDelta = size;
        }

        /// <summary>
        /// Clears the model, wrapper and index; the fields are nulled, so a repeat call does
        /// nothing more.
        /// </summary>
        public void DeleteObject()
        {
            if (_currentDecorationItem)
            {
                DestroyImmediate(_currentDecorationItem);
                _currentDecorationItem = null;
            }

            if(_wrapper != null)
            {
                _wrapper.Release();
                _wrapper = null;
            }
            _itemIndex = 0;
        }

        /// <summary>
        /// The list controller removes this object first, then DeleteObject releases the wrapper,
        /// and the scale UI is hidden last.
        /// </summary>
        public void DeleteCallback()
        {
            if (DecorationObjectListController.Instance)
            {
                DecorationObjectListController.Instance.DeleteObject(gameObject);
            }

            DeleteObject();

            DecorationObjectListController.Instance.DisableScaleUI();
        }

        public void SetControllerWrapper(ObjectPoolWrapper<DecorationObjectItemController> wrapper)
        {
            _wrapper = wrapper;
        }

        /// <summary>
        /// An unknown index returns early and leaves the current model and index as they are. The
        /// previous model is destroyed before the new one is requested, so a null result leaves no
        /// model while _itemIndex is already updated.
        /// </summary>
        public void SetItem(int itemIndex)
        {
            DecorationItemCSVData decorationItemInfo = DecorationItemUtility.GetDecorationItemInfo(itemIndex);

            if (decorationItemInfo == null)
            {
                return;
            }

            _itemIndex = itemIndex;

            if (_currentDecorationItem)
            {
                DestroyImmediate(_currentDecorationItem);
                _currentDecorationItem = null;
            }

            _currentDecorationItem = DecorationItemUtility.GetDecorationItemController(itemIndex);

            if (_currentDecorationItem)
            {
                // Only DecorationItemType.Vehicle goes under the vehicle parent; every other type
                // goes under the pet parent.
                _currentDecorationItem.transform.SetParent(decorationItemInfo.ItemType == DecorationItemType.Vehicle ? _vehicleObjectParentTransform : _petObjectParentTransform, false);
            }

        }

        /// <summary>
        /// The first non-null parent passed in is kept, and later calls ignore their
        /// parentTransform argument. Scale is uniform: 1.5 gives (1.5, 1.5, 1.5).
        /// </summary>
        public void SetParent(Transform parentTransform, Vector3 pos, float zValue, float scale)
        {
            //Sibling. Order 순서 변경
            if (!_parentTransform)
            {
                _parentTransform = parentTransform;
            }
                
            if (_parentTransform)
            {
                transform.SetParent(_parentTransform, false);
            }

            transform.localPosition = transform.localPosition.SetZ(zValue);
            DragMoveObject.SetPosition(pos);
            transform.localScale = Vector3.one * scale;
        }


        /// <summary>
        /// Repeats the DragBegin steps for a tap, so tapping an item selects it and brings it
        /// forward the same way dragging does.
        /// </summary>
        public void OnClickObject()
        {
            //Sibling. Order 순서 변경
            if (_parentTransform)
            {
                transform.SetParent(_parentTransform, false);
            }

            if (DecorationObjectListController.Instance)
            {
                float zValue = DecorationObjectListController.Instance.GetNextZValue();
                DecorationObjectListController.Instance.ChangeZValue(gameObject, zValue);
            }

            if (DecorationObjectListController.Instance)
            {
                DecorationObjectListController.Instance.InitCreatePosition();
            }

            //Object 원하는 곳에 적용 할 수 있도록 하楣?메뉴 닫기
            if (BottomIconScrollController.Instance.IsOpen)
            {
                BottomIconScrollController.Instance.DisAppearAction();
            }

            if (ThumbnailUI.Instance.IsOpen)
            {
                if (GlobalValueUtility.ShowInstanceMessage)
                {
                    InstanceMessageUtility.SetInstanceMessage(LanguageUtility.GetDescription("3D_OBJECT_DRAG_MESSAGE"), Vector3.zero);
                    GlobalValueUtility.ShowInstanceMessage = false;
                }
                ThumbnailUI.Instance.DisAppearAction();
            }

            MainIconUI.Instance.SetEnableTopIcon(true);
            MainIconUI.Instance.SetDefaultIconEnable(false);

            DecorationObjectListController.Instance.SetSelectObject(gameObject);
        }
    }
}
