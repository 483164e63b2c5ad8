/*
 * Stores saved characters as a serializable list of LocalCharacter records, each holding an index,
 * gender, parts indexes, motion index and a runtime thumbnail. LocalCharacterInfoData finds
 * records by CharacterIndex with a linear search and picks the lowest free index for new ones. It
 * adds, inserts, updates and deletes records. Deleting also removes the character's image through
 * CaptureScreenShotUtility, and the thumbnail loaders fill sprites from that same utility.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace AS
{
	[Serializable]
	public class LocalCharacter
	{
		public int CharacterIndex;
		public Gender Gender;
		public List<int> PartsList = new List<int>();
		public int MotionIndex;

		/// <summary>
		/// Private and not marked SerializeField, so Unity serialization leaves it out; the
		/// Thumbnail loaders set it.
		/// </summary>
		Sprite _thumbnail = null;

		/// <summary>
		/// Copies partsList element by element, so later edits to the caller's list do not reach
		/// this record; a null partsList throws NullReferenceException.
		/// </summary>
		public LocalCharacter(int characterIndex, Gender gender, List<int> partsList, int motionIndex)
		{
			CharacterIndex = characterIndex;
			Gender = gender;
			MotionIndex = motionIndex;
			for(int i = 0; i < partsList.Count; i++)
			{
				PartsList.Add(partsList[i]);
			}
		}

		public Sprite Thumbnail
		{
			get
			{
				return _thumbnail;
			}
			set
			{
				_thumbnail = value;
			}
		}
	}

	[Serializable]
	public class LocalCharacterInfoData
	{
		public List<LocalCharacter> CharacterList = new List<LocalCharacter>();

		public void Clear()
		{
			CharacterList.Clear();
		}

		/// <summary>
		/// Returns the smallest index from 1 up that no record uses, restarting the scan after each
		/// hit. Example: with indexes 2, 1, 4 it finds 1, then 2, then nothing for 3, and returns
		/// 3.
		/// </summary>
		public int GetNextCharacterIndex()
		{
			int index = 1;

			bool isEqual = true;

			while(isEqual)
			{
				isEqual = false;
				if(CharacterList.Count > 0)
				{
					for(int i = 0; i < CharacterList.Count; i++)
					{
						var characterInfo = CharacterList[i];
						if(characterInfo.CharacterIndex == index)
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
		/// Works as an upsert: an existing record with this index is updated in place and keeps its
		/// position; otherwise a new record goes to the end.
		/// </summary>
		public void AddCharacter(int characterIndex, Gender gender, List<int> partsList, int motionIndex)
		{
			LocalCharacter characterData = GetCharacterInfo(characterIndex);
			if(characterData != null)
			{
				ChangeCharacterInfo(characterIndex, gender, partsList, motionIndex);
				return;
			}
			CharacterList.Add(new LocalCharacter(characterIndex, gender, partsList, motionIndex));
		}
		/// <summary>
		/// Same as AddCharacter, except that a new record goes to the front.
		/// </summary>
		public void InsertCharacter(int characterIndex, Gender gender, List<int> partsList, int motionIndex)
		{
			LocalCharacter characterData = GetCharacterInfo(characterIndex);
			if(characterData != null)
			{
				ChangeCharacterInfo(characterIndex, gender, partsList, motionIndex);
				return;
			}
			CharacterList.Insert(0, new LocalCharacter(characterIndex, gender, partsList, motionIndex));
		}
		/// <summary>
		/// An unknown index changes nothing; the image is removed only after a record was found and
		/// removed.
		/// </summary>
		public void DeleteCharacter(int characterIndex)
		{
			LocalCharacter characterData = GetCharacterInfo(characterIndex);
			if(characterData != null)
			{
				CharacterList.Remove(characterData);
				CaptureScreenShotUtility.RemoveCharacterImage(characterIndex);
			}
		}
		public LocalCharacter GetCharacterInfo(int characterIndex)
		{
			for(int i = 0; i < CharacterList.Count; i++)
			{
				var characterInfo = CharacterList[i];
				if(characterInfo.CharacterIndex == characterIndex)
				{
					return characterInfo;
				}
			}
			return null;
		}

		/// <summary>
		/// Refills the existing parts list rather than replacing it; an unknown index is ignored.
		/// </summary>
		public void ChangeCharacterInfo(int characterIndex, Gender gender, List<int> partsList, int motionIndex)
		{
			LocalCharacter characterData = GetCharacterInfo(characterIndex);
			if(characterData != null)
			{
				characterData.Gender = gender;
				characterData.MotionIndex = motionIndex;
				characterData.PartsList.Clear();
				for(int i = 0; i < partsList.Count; i++)
				{
					characterData.PartsList.Add(partsList[i]);
				}
			}
		}

		public void LoadCharacterThumbnail(int characterIndex)
		{
			LocalCharacter characterData = GetCharacterInfo(characterIndex);
			if(characterData != null)
			{
				characterData.Thumbnail = CaptureScreenShotUtility.GetCharacterImage(characterIndex);
			}
		}

		public void LoadCharacterThumbnailAll()
		{
			for(int i = 0; i < CharacterList.Count; i++)
			{
				var characterInfo = CharacterList[i];
				characterInfo.Thumbnail = CaptureScreenShotUtility.GetCharacterImage(characterInfo.CharacterIndex);
			}
		}
	}
}
