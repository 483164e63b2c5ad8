/*
 * Stores a decoration scene as preset data in a Unity asset. SetData copies the background index,
 * then each placed object as either a character (gender, parts, pose, animation) or a decoration.
 * It then adds each UI item whose catalogue entry is a UI or speech-bubble type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AS {
    public class PresetScriptableObject : ScriptableObject {

        public DecorationInfoData PresetData = new DecorationInfoData();


        /// <summary>
        /// This method does not clear PresetData; it only overwrites BGItemIndex before adding
        /// entries.
        /// </summary>
        public void SetData(int bgItemIndex, List<DecorationObjectItemInfo> objectList, List<DecorationUIItemController> uiList) {
            PresetData.BGItemIndex = bgItemIndex;

            for (int i = 0; i < objectList.Count; i++) {
                DecorationObjectItemInfo item = objectList[i];
                // The avatar check comes first, so an item holding both an avatar and a decoration
                // object is saved as a character; items with neither are skipped.
                if (item.AvatarObject) {
                    AvatarController avatar = item.AvatarObject;
                    PresetData.AddCharacter(avatar.CurrentGender,
                                            avatar.CurrentPartsIndexList,
                                            item.Position,
                                            item.Scale,
                                            item.Rotation,
                                            item.ZValue,
                                            avatar.AnimationIndex);
                } else if (item.DecorationObject) {
                    PresetData.AddObject(item.Index,
                                         item.Position,
                                         item.Scale,
                                         item.Rotation,
                                         item.ZValue);
                }
            }

            for (int i = 0; i < uiList.Count; i++) {
                DecorationUIItemController item = uiList[i];

                DecorationItemCSVData info = AS.DecorationItemUtility.GetDecorationItemInfo(item.ItemIndex);
                // UI items with no catalogue entry, or of any other item type, are left out of the
                // preset.
                if (info != null) {
                    switch (info.ItemType) {
                        case AS.DecorationItemType.UI: {
                                PresetData.AddUI(item.ItemIndex, item.Position);
                            }
                            break;
                        case AS.DecorationItemType.Speech_Bubble: {
                                PresetData.AddSpeechBubble(item.ItemIndex, item.Position, item.SpeechBubbleText);
                            }
                            break;
                    }
                }
            }
        }
    }
}
