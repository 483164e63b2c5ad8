/*
 * Keeps the room's placed avatars and 3D items in ObjectItemList, each with the z it was given.
 * Items come from the decoration item pool and avatars from AvatarManager. Each is placed under
 * the room parent at a stepping create position and the next z, then recorded. Selecting one opens
 * the scale and rotate control with the scale range set here. Instance is set in Awake, so the
 * last controller to wake is the one the rest of the game reaches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AS
{
    /// <summary>
    /// Owns the avatars and 3D items placed in the room. A smaller z is nearer the camera, so each
    /// new or selected item gets a z below every other one.
    /// </summary>
    public class DecorationObjectListController : CommonBehaviour
    {
        private static DecorationObjectListController _instance = null;
        public static DecorationObjectListController Instance { get { return _instance; } }

        [Header("[Room Parent]")]
        [SerializeField] private Transform _objectParentTransform;

        [Header("[Scale Rotate UI]")]
        [SerializeField] private DecorationObjectScaleRotateUI _scaleRotateUI;

        [Header("[Scale Range]")]
        [SerializeField] private float _minScale = 0.5f;
        [SerializeField] private float _maxScale = 2f;

        [Header("[Create Position]")]
        [SerializeField] private Vector3 _defaultCreatePosition = Vector3.zero;
        // Each new item appears this far from the previous one, until InitCreatePosition.
        [SerializeField] private Vector3 _createPositionOffset = new Vector3(20f, -20f, 0f);
        /// <summary>
        /// The gap between the nearest entry's z and the next z handed out.
        /// </summary>
        [SerializeField] private float _zValueInterval = 1f;

        private Vector3 _createPosition;

        public List<DecorationObjectItemInfo> ObjectItemList { get; } = new List<DecorationObjectItemInfo>();

        void Awake()
        {
            _instance = this;
            _createPosition = _defaultCreatePosition;
        }

        public void InitCreatePosition()
        {
            _createPosition = _defaultCreatePosition;
        }

        Vector3 NextCreatePosition()
        {
            // Returns the current position and then steps it: starting from zero with the default
            // offset, it gives (0,0,0), then (20,-20,0), then (40,-40,0).
            Vector3 pos = _createPosition;
            _createPosition += _createPositionOffset;
            return pos;
        }

        public float GetNextZValue()
        {
            // Starting at 0, an empty list, or one holding only positive z values, gives -1 with
            // the default interval; z values of -1 and -3 give -4.
            float zValue = 0f;
            for (int i = 0; i < ObjectItemList.Count; ++i)
            {
                if (ObjectItemList[i].ZValue < zValue)
                    zValue = ObjectItemList[i].ZValue;
            }

            return zValue - _zValueInterval;
        }

        public void ChangeZValue(GameObject go, float zValue)
        {
            // The object's z is changed even when it is not in the list; only listed entries get
            // the new value recorded.
            go.transform.localPosition = go.transform.localPosition.SetZ(zValue);

            DecorationObjectItemInfo info = GetItemInfo(go);
            if (info != null)
            {
                info.ZValue = zValue;
            }
        }

        DecorationObjectItemInfo GetItemInfo(GameObject go)
        {
            // Matched by GameObject; null when the object is not in the list.
            return ObjectItemList.Find(info => info.ItemObject == go);
        }

        public void AddObjectItem(int itemIndex)
        {
            // New items get the next create position and z, no rotation and unit scale.
            AddObjectItem(itemIndex, NextCreatePosition(), Quaternion.identity, Vector3.one, GetNextZValue());
        }

        /// <summary>
        /// An index with no row adds nothing.
        /// </summary>
        public void AddObjectItem(int itemIndex, Vector3 pos, Quaternion rotation, Vector3 scale, float zValue)
        {
            // The item's row also supplies the drag size used below.
            DecorationItemCSVData itemInfo = DecorationItemUtility.GetDecorationItemInfo(itemIndex);
            if (itemInfo == null)
            {
                return;
            }

            ObjectPoolWrapper<DecorationObjectItemController> wrapper = DecorationItemManager.Instance.GetDecorationObjectItem();
            // With no pooled item, nothing is placed or recorded.
            if (wrapper == null)
            {
                return;
            }

            DecorationObjectItemController item = wrapper.Value;
            item.SetItem(itemIndex);
            item.SetParent(_objectParentTransform, pos, zValue, 1);
            item.SetDragSize(new Vector2(itemInfo.ObjectDragSizeX, itemInfo.ObjectDragSizeY));
            item.CurrentRotate = rotation;
            item.CurrentScale = scale;
            // Activated only after its index, place, drag size, rotation and scale are set.
            item.gameObject.SetActive(true);

            // The recorded z is the one passed in, so it matches the object's.
            ObjectItemList.Add(new DecorationObjectItemInfo { DecorationObject = item, Index = itemIndex, ZValue = zValue });
        }

        public void AddAvatar(Gender gender, bool isDefaultParts, List<int> partsList, int animationIndex)
        {
            // A true isDefaultParts dresses the avatar in its default parts and ignores partsList.
            AddAvatar(gender, isDefaultParts, partsList, NextCreatePosition(), Quaternion.identity, Vector3.one, GetNextZValue(), animationIndex);
        }

        public void AddAvatar(Gender gender, List<int> partsList, Vector3 pos, Quaternion rotation, Vector3 scale, float zValue, int animationIndex)
        {
            // Equips partsList as given, unless it is null.
            AddAvatar(gender, false, partsList, pos, rotation, scale, zValue, animationIndex);
        }

        /// <summary>
        /// The character editor turns the drag components off and the pool does not turn them back
        /// on, so they are enabled here.
        /// </summary>
        void AddAvatar(Gender gender, bool isDefaultParts, List<int> partsList, Vector3 pos, Quaternion rotation, Vector3 scale, float zValue, int animationIndex)
        {
            ObjectPoolWrapper<AvatarController> wrapper = AvatarManager.Instance.GetAvatar(gender);
            if (wrapper == null)
            {
                return;
            }

            AvatarController avatar = wrapper.Value;
            // A null list also falls back to the default parts.
            if (isDefaultParts || partsList == null)
                avatar.SetDefaultPartsAll();
            else
                avatar.EquipPartsList(partsList);

            avatar.EnableDragComponent(true);
            avatar.gameObject.SetActive(true);
            avatar.SetAnimation(animationIndex);
            avatar.SetParent(_objectParentTransform, pos, zValue, 1);
            avatar.CurrentRotate = rotation;
            avatar.CurrentScale = scale;

            // Avatar entries carry no item index.
            ObjectItemList.Add(new DecorationObjectItemInfo { AvatarObject = avatar, ZValue = zValue });
        }

        /// <summary>
        /// Drops the entry only; the caller releases the item.
        /// </summary>
        public void DeleteObject(GameObject go)
        {
            DecorationObjectItemInfo info = GetItemInfo(go);
            if (info != null)
            {
                ObjectItemList.Remove(info);
            }
        }

        public void DeleteItemAll()
        {
            // Hidden first, since every entry it could be showing is about to go.
            DisableScaleUI();

            for (int i = 0; i < ObjectItemList.Count; ++i)
            {
                DecorationObjectItemInfo info = ObjectItemList[i];
                // Each object deletes itself; an entry whose object is already destroyed fails
                // Unity's null check and is skipped.
                if (info.AvatarObject)
                    info.AvatarObject.DeleteObject();
                else if (info.DecorationObject)
                    info.DecorationObject.DeleteObject();
            }

            // The list is emptied only after every object has been deleted.
            ObjectItemList.Clear();
        }

        public void DisableScaleUI()
        {
            _scaleRotateUI.SetScaleRotateUI(false);
        }

        public void SetSelectCharacter(GameObject go)
        {
            // Avatars and 3D items are selected the same way.
            SetSelectItem(go);
        }

        public void SetSelectObject(GameObject go)
        {
            SetSelectItem(go);
        }

        void SetSelectItem(GameObject go)
        {
            DecorationObjectItemInfo info = GetItemInfo(go);
            if (info != null)
            {
                // An object that is not in the list opens nothing.
                _scaleRotateUI.SetScaleRotateUI(true, info, _minScale, _maxScale);
            }
        }
    }
}
