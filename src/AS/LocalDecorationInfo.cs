/*
 * Stores saved decoration scenes in serializable form. Each DecorationInfoData holds an index, a
 * background item index, and lists of placed characters, objects, UI items and speech bubbles with
 * their transforms. AddDecorationData builds a scene record from live scene items, sorts UI items
 * by the type DecorationItemUtility reports, and inserts the record at the front. Lookups by index
 * are linear and return the first match. Thumbnails come from CaptureScreenShotUtility by scene
 * index, and deleting a scene also removes its screenshot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace AS
{
	[Serializable]

	public class DecorationCharacter
	{
		public Gender Gender;
		public List<int> PartsList = new List<int>();
		public Vector3 Position;
		public Vector3 Scale;
		public Quaternion Rotation;
		public float  ZValue;
		public int AnimationIndex;
	}

	[Serializable]

	public class DecorationObject
	{
		public int ItemIndex;
		public Vector3 Position;
		public Vector3 Scale;
		public Quaternion Rotation;
		public float ZValue;
	}

	[Serializable]

	public class DecorationUI
	{
		public int ItemIndex;
		public Vector3 Position;
	}

	[Serializable]

	public class LocalDecorationUISpeechBubble
	{
		public int ItemIndex;
		public Vector3 Position;
		/// <summary>
		/// Filled from the UI item's SpeechBubbleText when the scene is saved.
		/// </summary>
		public string DescriptionText;
	}
	
	[Serializable]
	public class DecorationInfoData
	{		
		public int Index;
		public int BGItemIndex;
		public List<DecorationCharacter> DecorationCharacterList = new List<DecorationCharacter>();
		public List<DecorationObject> DecorationObjectList = new List<DecorationObject>();
		public List<DecorationUI> DecorationUIList = new List<DecorationUI>();
		public List<LocalDecorationUISpeechBubble> DecorationUISpeechBubbleList = new List<LocalDecorationUISpeechBubble>();

		public Sprite Thumbnail = null;

		/// <summary>
		/// Empties the four element lists but keeps Index, BGItemIndex and Thumbnail.
		/// </summary>
		public void Clear()
		{
			DecorationCharacterList.Clear();
			DecorationObjectList.Clear();
			DecorationUIList.Clear();
			DecorationUISpeechBubbleList.Clear();
		}

		/// <summary>
		/// Copies the parts indexes into the record's own list, so later edits to partsList do not
		/// change it; each call appends a new character.
		/// </summary>
		public void AddCharacter(Gender gender, List<int> partsList, Vector3 position, Vector3 scale, Quaternion rotation,  float zValue, int animationIndex)
		{
			DecorationCharacter characterData = new DecorationCharacter();
			characterData.Gender = gender;
			characterData.Position = position;
			characterData.Scale = scale;
			characterData.Rotation = rotation;
			characterData.ZValue = zValue;
			characterData.AnimationIndex = animationIndex;
			for(int i = 0; i < partsList.Count; i++)
			{
				characterData.PartsList.Add(partsList[i]);
			}
			DecorationCharacterList.Add(characterData);
		}

		public void AddObject(int itemIndex, Vector3 position, Vector3 scale, Quaternion rotation, float zValue)
		{
			DecorationObject objectData= new DecorationObject();
			objectData.ItemIndex = itemIndex;
			objectData.Position = position;
			objectData.Scale = scale;
			objectData.Rotation = rotation;
			objectData.ZValue =zValue;
			DecorationObjectList.Add(objectData);
		}

		public void AddUI(int itemIndex, Vector3 position)
		{
			DecorationUI uiItemData= new DecorationUI();
			uiItemData.ItemIndex = itemIndex;
			uiItemData.Position = position;
			DecorationUIList.Add(uiItemData);
		}

		public void AddSpeechBubble(int itemIndex, Vector3 position, string descriptionText)
		{
			LocalDecorationUISpeechBubble uiItemData= new LocalDecorationUISpeechBubble();
			uiItemData.ItemIndex = itemIndex;
			uiItemData.Position = position;
			uiItemData.DescriptionText = descriptionText;
			DecorationUISpeechBubbleList.Add(uiItemData);
		}
	}

	[Serializable]
	public class LocalDecorationInfoData
	{
		public List<DecorationInfoData> DecorationInfoDataList = new List<DecorationInfoData>();

		public void Clear()
		{
			DecorationInfoDataList.Clear();
		}

		public DecorationInfoData GetDecorationInfo(int index)
		{
			for(int i = 0; i < DecorationInfoDataList.Count; i++)
			{
				var decorationInfo = DecorationInfoDataList[i];
				if(decorationInfo.Index == index)
				{
					return decorationInfo;
				}
			}
			return null;
		}

		/// <summary>
		/// Same lowest-free-index search as for characters: indexes 1 and 3 give 2, and an empty
		/// list gives 1.
		/// </summary>
		public int GetNextDecorationIndex()
		{
			int index = 1;

			bool isEqual = true;

			while(isEqual)
			{
				isEqual = false;
				if(DecorationInfoDataList.Count > 0)
				{
					for(int i = 0; i < DecorationInfoDataList.Count; i++)
					{
						var decorationInfo = DecorationInfoDataList[i];
						if(decorationInfo.Index == index)
						{
							index++;
							isEqual = true;
							break;
						}
					}
				}
			}
			return index;
		}

		/// <summary>
		/// Builds the whole record first and inserts it at position 0 at the end, so the most
		/// recently saved scene is first in the list.
		/// </summary>
		public void AddDecorationData(int decorationIndex, int bgItemIndex , List<DecorationObjectItemInfo> objectList, List<DecorationUIItemController> uiList)
		{
			DecorationInfoData decorationInfoData = new DecorationInfoData();
			decorationInfoData.Index = decorationIndex;
			decorationInfoData.BGItemIndex = bgItemIndex;
			for(int i = 0; i < objectList.Count; i++)
			{
				var objectItem = objectList[i];
				// An item with an avatar is saved as a character even if it also has a decoration
				// object; items with neither are dropped.
				if(objectItem.AvatarObject)
				{
					var avatarObject = objectItem.AvatarObject;
					decorationInfoData.AddCharacter(avatarObject.CurrentGender, avatarObject.CurrentPartsIndexList, objectItem.Position, objectItem.Scale, objectItem.Rotation, objectItem.ZValue, avatarObject.AnimationIndex);
				}
				else if(objectItem.DecorationObject)
				{
					decorationInfoData.AddObject(objectItem.Index, objectItem.Position, objectItem.Scale, objectItem.Rotation, objectItem.ZValue);
				}
			}

			for(int i = 0; i < uiList.Count; i++)
			{
				var uiItem = uiList[i];
				// UI items with no item info for their index, or with a type other than UI or
				// Speech_Bubble, are left out of the record.
				var decorationItemInfo = DecorationItemUtility.GetDecorationItemInfo(uiItem.ItemIndex);
				if(decorationItemInfo != null)
				{
					switch(decorationItemInfo.ItemType)
					{
						case DecorationItemType.UI:
							decorationInfoData.AddUI(uiItem.ItemIndex, uiItem.Position);
							break;
						case DecorationItemType.Speech_Bubble:
							decorationInfoData.AddSpeechBubble(uiItem.ItemIndex, uiItem.Position, uiItem.SpeechBubbleText);
							break;
					}
				}
			}
			DecorationInfoDataList.Insert(0, decorationInfoData);
		}

		public void LoadDecorationThumbnail(int index)
		{
			var decorationInfoData = GetDecorationInfo(index);
			if(decorationInfoData != null)
			{
				decorationInfoData.Thumbnail =
					CaptureScreenShotUtility.GetScreenShotImage(decorationInfoData.Index);
			}
		}

		public void LoadDecorationThumbnailAll()
		{
			for(int i = 0; i < DecorationInfoDataList.Count; i++)
			{
				var decorationInfoData = DecorationInfoDataList[i];
				decorationInfoData.Thumbnail =
				CaptureScreenShotUtility.GetScreenShotImage(decorationInfoData.Index);
			}
		}

		/// <summary>
		/// Returns null both for an unknown index and for a scene whose thumbnail has not been
		/// loaded.
		/// </summary>
		public Sprite GetDecorationThumbnailsprite(int index)
		{
			var decorationInfoData = GetDecorationInfo(index);
			if(decorationInfoData != null)
			{
				return decorationInfoData.Thumbnail;
			}
			return null;
		}

		/// <summary>
		/// The screenshot is removed only when a record was found; an unknown index changes
		/// nothing.
		/// </summary>
		public void DeleteDecorationData(int decorationIndex)
		{
			var decorationInfoData = GetDecorationInfo(decorationIndex);
			if(decorationInfoData != null)
			{
				DecorationInfoDataList.Remove(decorationInfoData);
				CaptureScreenShotUtility.RemoveScreenShotImage(decorationIndex);
			}
		}
	}
}
