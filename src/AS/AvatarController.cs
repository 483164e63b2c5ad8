/*
 * Drives one avatar made of swappable skinned parts, each part occupying one or more Parts flag
 * slots. SetEquip builds every equip. It first clears equipped parts that overlap the new part's
 * slots, refilling leftover slots from _defaultPartsInfoList, then binds the new mesh to the
 * avatar's bones. _equipPartsList and the _equipPartsInfo flag union are kept in step throughout.
 * Drag and click both run one shared sequence that selects the avatar in
 * DecorationObjectListController and closes the bottom and thumbnail UIs. The object returns to
 * its pool through the wrapper, either from the delete callback or from OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace AS
{
	/// <summary>
	/// Maps a bone name to the avatar's Transform; GetAvatarBoneTransform searches these by name.
	/// </summary>
	[System.Serializable]
	public class BoneInfo
	{
		public string Name;
		public Transform TrasformObject;
	}

	/// <summary>
	/// Gives the part index to equip when the slots in Parts need their default.
	/// </summary>
	[System.Serializable]
	public class DefaultPartsInfo
	{
		public Parts	Parts;
		public int		PartsIndex;
	}

	/// <summary>
	/// One entry per equipped part instance; Parts holds the slot flags that instance occupies.
	/// </summary>
	public class EquipPartsInfo
	{
		public int				PartsIndex;
		public Parts			Parts;
		public PartsController	PartsController;
	}

	/// <summary>
	/// 아바타 컨트롤러 클래스 입니다.
	/// </summary>
	public class AvatarController : CommonBehaviour
	{
		[Header("[Gender]")]
		[SerializeField]
		private Gender		_gender;

		[Header("[Drag 관련]")]
		public DragMoveDecorationObject		DragMoveObject;
		public DragScaleDecorationObject	DragScaleObject;
		public DragRotateDecorationObject	DragRotateObject;

		[Header("[Animation]")]
		[SerializeField]
		private Animation					_animation;

		[Header("[Button]")]
		[SerializeField]
		private Button						_button;

		[Header("[PartsParent]")]
		[SerializeField]
		private Transform					_partsParentTransform;

		[Header("[Default Parts Info]")]
		[SerializeField]
		private List<DefaultPartsInfo>		_defaultPartsInfoList;

		[Header("[Bone Transform Info]")]
		[SerializeField]
		private List<BoneInfo>				_avatarBoneList;

		/// <summary>
		/// Live equipped instances; an entry is removed whenever its object is destroyed.
		/// </summary>
		private List<EquipPartsInfo>		_equipPartsList = new List<EquipPartsInfo>();

		/// <summary>
		/// Bitwise union of the Parts of every entry in _equipPartsList, used for quick overlap
		/// tests.
		/// </summary>
		private Parts						_equipPartsInfo;

		private int							_animationIndex;

		/// <summary>
		/// Stored by SetParent and reapplied on drag and click.
		/// </summary>
		private Transform					_parentTransform;

		public int AnimationIndex
		{
			get
			{
				return _animationIndex;
			}
		}

		public Vector3 CurrentPosition
		{
			get
			{
				return DragMoveObject.CurrentPosition;
			}
		}

		public Vector3 CurrentScale
		{
			set
			{
				DragScaleObject.CurrentScale = value;
			}

			get
			{
				return DragScaleObject.CurrentScale;
			}
		}

		public Quaternion CurrentRotate
		{
			set
			{
				DragRotateObject.CurrentRotation = value;
			}

			get
			{
				return DragRotateObject.CurrentRotation;
			}
		}

		/// <summary>
		/// Returns the internal list itself, not a copy.
		/// </summary>
		public List<EquipPartsInfo> CurrentEquipPartsList
		{
			get
			{
				return _equipPartsList;
			}
		}

		public Gender CurrentGender
		{
			get
			{
				return _gender;
			}
		}

		/// <summary>
		/// Builds a new list on every read, in equip order.
		/// </summary>
		public List<int> CurrentPartsIndexList
		{
			get
			{
				List<int> indexList = new List<int>();
				for (int i = 0; i < _equipPartsList.Count; ++i)
				{
					indexList.Add(_equipPartsList[i].PartsIndex);
				}

				return indexList;
			}
		}

		private ObjectPoolWrapper<AvatarController> _wrapper;

		/// <summary>
		/// Drag 처리를 위한 Drag 및 Touch 관련 처리에 대한 이벤트 Binding
		/// </summary>
		private void Awake()
		{
			DragMoveObject.DragBeginCallback += DragBegin;
			DragMoveObject.DragEndCallback += DragEnd;
			// Deletion from the drag mover goes through DeleteObjectCallback, which also
			// unregisters this avatar from the list controller.
			DragMoveObject.DeleteCallback += DeleteObjectCallback;
		}

		private void OnDestroy()
		{
			// Releases to the pool unless DeleteObject has already done so.
			DeleteObject();
		}

		private void DragBegin()
		{
			if (_parentTransform != null)
			{
                transform.SetParent(_parentTransform, false);
            }

            if (DecorationObjectListController.Instance != null)
            {
				// Gives this avatar the next Z value from the list controller.
				float nextZ = DecorationObjectListController.Instance.GetNextZValue();
				DecorationObjectListController.Instance.ChangeZValue(this.gameObject, nextZ);
            }

            if (DecorationObjectListController.Instance != null)
            {
                DecorationObjectListController.Instance.InitCreatePosition();
            }

			if (BottomIconScrollController.Instance.IsOpen == true)
			{
				BottomIconScrollController.Instance.DisAppearAction();
			}

			if (ThumbnailUI.Instance.IsOpen == true)
			{
				// The drag hint shows only while ShowInstanceMessage is true. The flag is then
				// cleared, so the hint does not repeat until something sets the flag again.
				if (GlobalValueUtility.ShowInstanceMessage == true)
                {
					InstanceMessageUtility.SetInstanceMessage(LanguageUtility.GetDescription("3D_OBJECT_DRAG_MESSAGE"), default(Vector3));
					GlobalValueUtility.ShowInstanceMessage = false;
				}

				ThumbnailUI.Instance.DisAppearAction();
            }

			MainIconUI.Instance.SetEnableTopIcon(true);
			MainIconUI.Instance.SetDefaultIconEnable(false);

			DecorationObjectListController.Instance.SetSelectCharacter(gameObject);
		}

		private void DragEnd()
		{

		}

		/// <summary>
		/// Linear search with exact, case-sensitive matching; returns null when no bone has the
		/// name.
		/// </summary>
		private Transform GetAvatarBoneTransform(string name)
		{
			for (int i = 0; i < _avatarBoneList.Count; ++i)
			{
				BoneInfo boneInfo = _avatarBoneList[i];
				if (boneInfo.Name.Equals(name) == true)
				{
					return boneInfo.TrasformObject;
				}
			}

			return null;
		}

		/// <summary>
		/// Collects every equipped entry sharing at least one flag with parts, not only exact
		/// matches.
		/// </summary>
		private List<EquipPartsInfo> GetEquippartsController(Parts parts)
		{
			List<EquipPartsInfo> partsControllerList = new List<EquipPartsInfo>();
			for (int i = 0; i < _equipPartsList.Count; ++i)
			{
				EquipPartsInfo equipPartsInfo = _equipPartsList[i];
				if ((equipPartsInfo.Parts & parts) != 0)
				{
					partsControllerList.Add(equipPartsInfo);
				}
			}

			return partsControllerList;
		}

		private void SetEquip(int partsIndex)
		{
			PartsCSVData partsInfo = PartsUtility.GetPartsInfo(partsIndex);
			if (partsInfo == null)
			{
				return;
			}

			// Removal runs before the object is fetched. So when GetPartsObject returns null, the
			// slots hold whatever this step left there.
			OverlapPartsRemoveAndDefaultPartsEquip(partsInfo.Parts);

			PartsController partsController = PartsUtility.GetPartsObject(partsIndex);
			if (partsController != null)
			{
				_equipPartsList.Add(new EquipPartsInfo { PartsIndex = partsIndex, Parts = partsInfo.Parts, PartsController = partsController });
				_equipPartsInfo |= partsInfo.Parts;

				// The array follows BoneNameList order so the renderer's bone indices line up.
				// Names missing from _avatarBoneList leave null entries.
				Transform[] boneArray = new Transform[partsController.BoneNameList.Count];
				List<string> boneNameList = partsController.BoneNameList;
				for (int i = 0; i < boneNameList.Count; ++i)
				{
					boneArray[i]	= GetAvatarBoneTransform(boneNameList[i]);
				}

				partsController.SkinnedMeshRenderer.rootBone = GetAvatarBoneTransform(partsController.RootBoneName);
				partsController.SkinnedMeshRenderer.bones = boneArray;
				// The renderer recomputes its bounds every frame from the animated bones instead
				// of using fixed bounds.
				partsController.SkinnedMeshRenderer.updateWhenOffscreen	= true;

				// With worldPositionStays false, the part keeps its local transform under the
				// parts parent.
				partsController.transform.SetParent(_partsParentTransform, false);
			}
		}

		/// <summary>
		/// Example: equipping a part for flag X while a part covering X and Y is worn destroys that
		/// part. removeParts becomes X|Y, which differs from X, so SetDefaultParts(Y) refills Y.
		/// </summary>
		private void OverlapPartsRemoveAndDefaultPartsEquip(Parts parts)
		{
			if (IsEquipParts(parts) == true)
			{
				List<EquipPartsInfo> controllerList = GetEquippartsController(parts);
				if (controllerList != null && controllerList.Count > 0)
				{
					Parts removeParts = Parts.None;
					for (int i = 0; i < controllerList.Count; ++i)
					{
						EquipPartsInfo equipParts = controllerList[i];
						
						DestroyImmediate(equipParts.PartsController.gameObject);

						_equipPartsInfo &= ~equipParts.Parts;
						removeParts |= equipParts.Parts;
					}

					// Entries leave _equipPartsList only after all their objects are destroyed.
					for (int i = 0; i < controllerList.Count; ++i)
					{
						_equipPartsList.Remove(controllerList[i]);
					}

                    if (removeParts != parts)
                    {
                        Parts defaultParts = removeParts & ~parts;
                        removeParts = defaultParts;
						SetDefaultParts(defaultParts);
					}
				}
			}
		}

		private bool IsEquipParts(Parts parts)
		{
			return (_equipPartsInfo & parts) != 0;
		}

		/// <summary>
		/// Releases once. Nulling _wrapper stops a second Release when OnDestroy runs later.
		/// </summary>
		public void DeleteObject()
		{
			if (_wrapper != null)
			{
				_wrapper.Release();
				_wrapper = null;
			}
		}

		public void DeleteObjectCallback()
		{
            if (DecorationObjectListController.Instance != null)
            {
                DecorationObjectListController.Instance.DeleteObject(this.gameObject);
            }

            DeleteObject();

            DecorationObjectListController.Instance.DisableScaleUI();
        }

        /// <summary>
        /// 아바타 객체의 Wrapper 클래스를 세팅 합니다.
        /// </summary>
        /// <param name="wrapper">Wrapper 입니다.</param>
        public void SetAvatarControllerWrapper(ObjectPoolWrapper<AvatarController> wrapper)
		{
			_wrapper = wrapper;
		}

		/// <summary>
		/// 기본 Parts 를 모두 장착 합니다.
		/// </summary>
		public void SetDefaultPartsAll()
		{
			if(_defaultPartsInfoList != null)
			{
				for (int i = 0; i < _defaultPartsInfoList.Count; ++i)
				{
					// Defaults equip in list order, and any later entry overlapping an earlier one
					// displaces it through SetEquip.
					EquipParts(_defaultPartsInfoList[i].PartsIndex);
				}
			}
		}

		/// <summary>
		/// Equips the default part for each slot in parts. Flags handled by a default entry are
		/// dropped from parts.
		/// </summary>
		public void SetDefaultParts(Parts parts)
		{
			if (_defaultPartsInfoList != null)
			{
				for (int i = 0; i < _defaultPartsInfoList.Count; ++i)
				{
					if ((_defaultPartsInfoList[i].Parts & parts) != 0)
					{
						// Flags handled here are cleared from parts, so a later entry whose flags
						// were all covered is skipped.
						parts &= ~_defaultPartsInfoList[i].Parts;

						EquipParts(_defaultPartsInfoList[i].PartsIndex);
					}
				}
			}

			if (parts != 0)
			{
				// Leftover flags with no default have their equipped parts removed. That removal
				// may call back here for any extra flags those parts occupied.
				OverlapPartsRemoveAndDefaultPartsEquip(parts);
			}
		}

		public void EquipParts(int partsIndex)
		{
			SetEquip(partsIndex);
		}

		public void EquipPartsList(List<int> partsList)
		{
			// Equips in order, so a later part overlapping an earlier one replaces it.
			for (int i = 0; i < partsList.Count; ++i)
			{
				SetEquip(partsList[i]);
			}
		}
		/// <summary>
		/// The index is not checked against the equipped list. Whatever occupies its slots is
		/// replaced with defaults.
		/// </summary>
		public void RemoveParts(int partsIndex)
		{
			PartsCSVData partsInfo = PartsUtility.GetPartsInfo(partsIndex);
			if (partsInfo == null)
			{
				return;
			}

			SetDefaultParts(partsInfo.Parts);
		}

		public void RemoveSetParts()
		{
			Parts setParts = Parts.None;
			// Gathers the slots of equipped parts whose CSV data marks IsSetParts, skipping
			// indexes with no data. All of those slots are then restored to defaults in one call.
			for (int i = 0; i < _equipPartsList.Count; ++i)
			{
				EquipPartsInfo equipParts = _equipPartsList[i];
				PartsCSVData partsInfo = PartsUtility.GetPartsInfo(equipParts.PartsIndex);
				if (partsInfo != null && partsInfo.IsSetParts == true)
				{
					setParts |= partsInfo.Parts;
				}
			}

			if (setParts != Parts.None)
			{
				SetDefaultParts(setParts);
			}
		}
		/// <summary>
		/// Destroys every part and clears both records without equipping defaults.
		/// </summary>
		public void RemoveAllParts()
		{
			_equipPartsInfo = Parts.None;
			for (int i = 0; i < _equipPartsList.Count; ++i)
			{
				EquipPartsInfo equipParts = _equipPartsList[i];

				DestroyImmediate(equipParts.PartsController.gameObject);
			}

			_equipPartsList.Clear();
		}
		/// <summary>
		/// Matches by part index, not by slot.
		/// </summary>
		public bool IsEquipParts(int partsIndex)
		{
			for (int i = 0; i < _equipPartsList.Count; ++i)
			{
				EquipPartsInfo equipParts = _equipPartsList[i];
				if (equipParts.PartsIndex == partsIndex)
				{
					return true;
				}
			}

			return false;
		}

		public void SetParent(Transform parentTransform, Vector3 pos, float zValue, float scale)
		{
			_parentTransform = parentTransform;
			
			if (_parentTransform != null)
			{
				transform.SetParent(_parentTransform, false);
			}

			// Runs after reparenting with worldPositionStays false. zValue passes through SetZ on
			// the local position, then the drag mover takes pos.
			transform.localPosition = transform.localPosition.SetZ(zValue);
			DragMoveObject.SetPosition(pos);
			// Applies a uniform scale on all three axes.
			transform.localScale = Vector3.one * scale;
		}

		public void EnableDragComponent(bool enable)
		{
			// The three drag behaviours and the button switch together, so with false the avatar
			// ignores drag and click input.
			DragMoveObject.enabled		= enable;
			DragScaleObject.enabled		= enable;
			DragRotateObject.enabled	= enable;
			_button.interactable = enable;
		}

		public void SetAnimation(int avatarAnimationIndex)
		{
			// Recorded before the lookup, so AnimationIndex reports the requested index even when
			// no clip plays.
			_animationIndex = avatarAnimationIndex;

			string animationName = AvatarAnimationUtility.GetAvatarAnimationName(avatarAnimationIndex);
			if (string.IsNullOrEmpty(animationName) == true)
			{
				// An empty name falls back to the "animation_idle" clip held by the Animation
				// component.
				_animation.clip = _animation.GetClip("animation_idle");
				_animation.Play();
			}
			else
			{
				// A clip already on the component is reused. Otherwise it is fetched, added under
				// its own name and played. A null clip leaves current playback unchanged.
				if (_animation[animationName] != null)
				{
					_animation.clip = _animation.GetClip(animationName);
					_animation.Play();
				}
				else
				{
					AnimationClip animationClip = AvatarAnimationUtility.GetAvatarAnimation(avatarAnimationIndex);
					
					if (animationClip != null)
					{
						_animation.AddClip(animationClip, animationClip.name);
						_animation.clip = animationClip;
						_animation.Play();
					}
				}
			}
		}

        /// <summary>
        /// Runs the same selection sequence as DragBegin, for a click.
        /// </summary>
        public void OnClickAvatar()
        {
            if (_parentTransform != null)
            {
                transform.SetParent(_parentTransform, false);
            }

            if (DecorationObjectListController.Instance != null)
            {
				float nextZ = DecorationObjectListController.Instance.GetNextZValue();
				DecorationObjectListController.Instance.ChangeZValue(this.gameObject, nextZ);
			}

			if (DecorationObjectListController.Instance != null)
            {
                DecorationObjectListController.Instance.InitCreatePosition();
            }

			if (BottomIconScrollController.Instance.IsOpen == true)
			{
				BottomIconScrollController.Instance.DisAppearAction();
			}

			if (ThumbnailUI.Instance.IsOpen == true)
            {
				if (GlobalValueUtility.ShowInstanceMessage == true)
				{
					InstanceMessageUtility.SetInstanceMessage(LanguageUtility.GetDescription("3D_OBJECT_DRAG_MESSAGE"), default(Vector3));
					GlobalValueUtility.ShowInstanceMessage = false;
				}

				ThumbnailUI.Instance.DisAppearAction();
            }

			MainIconUI.Instance.SetEnableTopIcon(true);
			MainIconUI.Instance.SetDefaultIconEnable(false);

			DecorationObjectListController.Instance.SetSelectCharacter(gameObject);
		}
	}
}
