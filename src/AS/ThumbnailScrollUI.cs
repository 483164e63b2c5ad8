/*
 * Drives one cell of a thumbnail scroll list. SetThumbnailItem binds a ThumbnailScrollInfo and
 * sets the select, ad, new and interactable states from per-type CSV data and the saved purchase
 * info, and OnClickItem turns a tap into an action. Each lookup helper maps a ThumbnailType to its
 * utility class, and BG, SpeechBubble and both decoration types share the decoration utilities. A
 * tap either removes the current part or motion directly, or starts ThumbnailClickCheckProcess,
 * which downloads missing bundles and shows a reward ad for unbought ad items, then calls
 * SelectItem once both succeed. The coroutine reads the ad flags that binding sets, so
 * SetThumbnailItem must run before any click.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    /// <summary>
    /// 스크롤에 들어가는 Thumnail Item
    /// </summary>
    public class ThumbnailScrollUI : CommonBehaviour
    {
        /// <summary>
        /// UI 그룹
        /// </summary>
        [Header("[UI Group]")]
        [SerializeField]
        private GameObject _uiGroup;

        /// <summary>
        /// Thumnail Image
        /// </summary>
        [Header("[Thumbnail Image]")]
        [SerializeField]
        private Image _thumbnailImage;

        /// <summary>
        /// Ad Item Image
        /// </summary>
        [Header("[Ad Item Image]")]
        [SerializeField]
        private Image _adItemImage;

        /// <summary>
        /// new Image
        /// </summary>
        [Header("[new Image]")]
        [SerializeField]
        private Image _newImage;

        /// <summary>
        /// 선택했을때 나타나는 Image
        /// </summary>
        [Header("[Select Image]")]
        [SerializeField]
        private Image _selectImage;

        /// <summary>
        /// select button
        /// </summary>
        [Header("[Thumbnail Button]")]
        [SerializeField]
        private Button _thumbnailBtn;

        /// <summary>
        /// Enable 상태
        /// </summary>
        private bool _isEnable = true;

        /// <summary>
        /// ad 아이템인지
        /// </summary>
        private bool _isADItem = false;

        /// <summary>
        /// Ad 구매 아이템인구
        /// </summary>
        private bool _isADPurchase = false;

        /// <summary>
        /// 현재 Scroll Item Info
        /// </summary>
        private ThumbnailScrollInfo _currentInfo;

        /// <summary>
        /// bundle name과 index로 전체 bundle name 반환
        /// </summary>
        /// <param name="type"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private string GetBundleName(ThumbnailType type, int index)
        {
            // Only non-preset items reach this from the click process, because presets get their
            // whole bundle list from PresetItemUtility instead.
            switch (type)
            {
                case ThumbnailType.Preset:
                    return PresetItemUtility.GetPresetObjectBundleName(index);
                case ThumbnailType.Parts:
                    return PartsUtility.GetPartsObjectBundleName(index);
                case ThumbnailType.BG:
                case ThumbnailType.SpeechBubble:
                case ThumbnailType.Decoration_2D:
                case ThumbnailType.Decoration_3D:
                    return DecorationItemUtility.GetDecorationItemBundleName(index);
                case ThumbnailType.Motion:
                    return AvatarAnimationUtility.GetAvatarAnimationBundleName(index);
            }

            // Reached only when the type matches no case, and the null then goes straight to
            // ResourceLoad.IsCached.
            return null;
        }

        /// <summary>
        /// ad 아이템인지
        /// </summary>
        /// <param name="type"></param>
        /// <param name="index"></param>
        private bool IsADItem(ThumbnailType type, int index)
        {
            // Fetches the item's CSV row for its type and compares its PurchaseType with AD. A
            // missing row breaks out to the false default, so an unknown index is treated as a
            // non-ad item and never shows the ad icon or prompt.
            switch (type)
            {
                case ThumbnailType.Preset:
                    PresetItemCSVData presetItemData = PresetItemUtility.GetPresetItemInfo(index);
                    if (presetItemData != null)
                    {
                        return (presetItemData.PurchaseType == PurchaseType.AD);
                    }
                    break;
                case ThumbnailType.Parts:
                    PartsCSVData partsData = PartsUtility.GetPartsInfo(index);
                    if (partsData != null)
                    {
                        return (partsData.PurchaseType == PurchaseType.AD);
                    }
                    break;
                case ThumbnailType.BG:
                case ThumbnailType.SpeechBubble:
                case ThumbnailType.Decoration_2D:
                case ThumbnailType.Decoration_3D:
                    DecorationItemCSVData decorationItemData = DecorationItemUtility.GetDecorationItemInfo(index);
                    if( decorationItemData != null)
                    {
                        return (decorationItemData.PurchaseType == PurchaseType.AD);
                    }
                    break;
                case ThumbnailType.Motion:
                    AvatarAnimationCSVData animationData = AvatarAnimationUtility.GetAvatarAnimationInfo(index);
                    if(animationData != null)
                    {
                        return (animationData.PurchaseType == PurchaseType.AD);
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// new 아이템인지
        /// </summary>
        /// <param name="type"></param>
        /// <param name="index"></param>
        private bool IsNewItem(ThumbnailType type, int index)
        {
            // Same per-type row lookup as IsADItem, reading IsNew. A missing row or an unlisted
            // type gives false, which keeps the new badge hidden.
            switch (type)
            {
                case ThumbnailType.Preset:
                    PresetItemCSVData presetItemData = PresetItemUtility.GetPresetItemInfo(index);
                    if (presetItemData != null)
                    {
                        return presetItemData.IsNew;
                    }
                    break;
                case ThumbnailType.Parts:
                    PartsCSVData partsData = PartsUtility.GetPartsInfo(index);
                    if (partsData != null)
                    {
                        return partsData.IsNew;
                    }
                    break;
                case ThumbnailType.BG:
                case ThumbnailType.SpeechBubble:
                case ThumbnailType.Decoration_2D:
                case ThumbnailType.Decoration_3D:
                    DecorationItemCSVData decorationItemData = DecorationItemUtility.GetDecorationItemInfo(index);
                    if (decorationItemData != null)
                    {
                        return decorationItemData.IsNew;
                    }
                    break;
                case ThumbnailType.Motion:
                    AvatarAnimationCSVData animationData = AvatarAnimationUtility.GetAvatarAnimationInfo(index);
                    if (animationData != null)
                    {
                        return animationData.IsNew;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// 기본 리소스인지
        /// </summary>
        /// <param name="type"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool IsDefaultResource(ThumbnailType type, int index)
        {
            // Same per-type row lookup, reading IsDefaultResource. A false result, including one
            // from a missing row, sends the click process through the bundle cache check and
            // possible download, while true skips all bundle work.
            switch (type)
            {
                case ThumbnailType.Preset:
                    PresetItemCSVData presetItemData = PresetItemUtility.GetPresetItemInfo(index);
                    if (presetItemData != null)
                    {
                        return presetItemData.IsDefaultResource;
                    }
                    break;
                case ThumbnailType.Parts:
                    PartsCSVData partsData = PartsUtility.GetPartsInfo(index);
                    if (partsData != null)
                    {
                        return partsData.IsDefaultResource;
                    }
                    break;
                case ThumbnailType.BG:
                case ThumbnailType.SpeechBubble:
                case ThumbnailType.Decoration_2D:
                case ThumbnailType.Decoration_3D:
                    DecorationItemCSVData decorationItemData = DecorationItemUtility.GetDecorationItemInfo(index);
                    if (decorationItemData != null)
                    {
                        return decorationItemData.IsDefaultResource;
                    }
                    break;
                case ThumbnailType.Motion:
                    AvatarAnimationCSVData animationData = AvatarAnimationUtility.GetAvatarAnimationInfo(index);
                    if (animationData != null)
                    {
                        return animationData.IsDefaultResource;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// 광고 구매된 아이템인지
        /// </summary>
        /// <param name="type"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool IsADPurchaseItem(ThumbnailType type, int index)
        {
            // Unlike the CSV checks, this reads saved player state: whether a reward ad was
            // already watched for this index. The click process writes that state through the
            // matching AddADPurchase call after a successful ad.
            switch (type)
            {
                case ThumbnailType.Preset:
                    return OffLineDataManager.Instance.PurchaseInfo.IsADPurchasePresetItem(index);
                case ThumbnailType.Parts:
                    return OffLineDataManager.Instance.PurchaseInfo.IsADPurchasePartsItem(index);
                case ThumbnailType.BG:
                case ThumbnailType.SpeechBubble:
                case ThumbnailType.Decoration_2D:
                case ThumbnailType.Decoration_3D:
                    return OffLineDataManager.Instance.PurchaseInfo.IsADPurchaseDecorationItem(index);
                case ThumbnailType.Motion:
                    return OffLineDataManager.Instance.PurchaseInfo.IsADPurchaseMotionItem(index);
            }

            return false;
        }

        /// <summary>
        /// Thumbnail Sprite 반환
        /// </summary>
        /// <param name="type"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private Sprite GetThumbnailSprite(ThumbnailType type, int index)
        {
            // Returns null for an unlisted type, and SetThumbnailItem assigns the result to the
            // image without checking.
            switch (type)
            {
                case ThumbnailType.Preset:
                    return PresetItemUtility.GetPresetThumbnail(index);
                case ThumbnailType.Parts:
                    return PartsUtility.GetPartsThumbnailImage(index);
                case ThumbnailType.BG:
                case ThumbnailType.SpeechBubble:
                case ThumbnailType.Decoration_2D:
                case ThumbnailType.Decoration_3D:
                    return DecorationItemUtility.GetDecorationItemThumbnail(index);
                case ThumbnailType.Motion:
                    return AvatarAnimationUtility.GetAnimationThumbnail(index);
            }

            return null;
        }

        /// <summary>
        /// 유효한 Thumbnail 인지 체크
        /// </summary>
        /// <param name="type"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool IsValidThumbnailBundle(ThumbnailType type, int index)
        {
            // SetThumbnailItem uses this result for the button: an invalid bundle disables the
            // click unless the entry is the none item.
            switch(type)
            {
                case ThumbnailType.Preset:
                    return PresetItemUtility.IsValidThumbnailBundle(index);
                case ThumbnailType.Parts:
                    return PartsUtility.IsValidThumbnailBundle(index);
                case ThumbnailType.BG:
                case ThumbnailType.SpeechBubble:
                case ThumbnailType.Decoration_2D:
                case ThumbnailType.Decoration_3D:
                    return DecorationItemUtility.IsValidThumbnailBundle(index);
                case ThumbnailType.Motion:
                    return AvatarAnimationUtility.IsValidThumbnailBundle(index);
            }

            return false;
        }

        /// <summary>
        /// asset bundle 다운로드 처리
        /// </summary>
        private IEnumerator ThumbnailClickCheckProcess()
        {
            // Both results start as null, meaning not reported yet. The wait loop below polls
            // until each holds a value, and true or false then means success or failure.
            // checkProcessDone is what closes the loading block opened further down.
            bool? isDownloadDone = null, adResult = null;
            bool checkProcessDone = false;

            //기본 리소스가 아니라면
            bool isDefaultResource = IsDefaultResource(_currentInfo.Type, _currentInfo.Index);
            // Default resources skip every cache check and download and count as already
            // downloaded.
            if (!isDefaultResource)
            {
                // Starts empty, so an item whose bundle is cached ends up with nothing to
                // download. For a preset the list is replaced by the preset's own list of needed
                // bundles.
                List<string> downloadBundleList = new List<string>();

                // preset
                if (_currentInfo.Type == ThumbnailType.Preset)
                {
                    // download 리스트 받아옴
                    downloadBundleList = PresetItemUtility.GetNeedBundleList(_currentInfo.Index);
                }
                else //다른 아이템
                {
                    // A non-preset item needs one bundle, added only when ResourceLoad reports
                    // that it is not cached.
                    string bundleName = GetBundleName(_currentInfo.Type, _currentInfo.Index);
                    if (!ResourceLoad.IsCached(bundleName))
                    {
                        downloadBundleList.Add(bundleName);
                    }
                }

                // 다운로드 받아야 하는 bundle이 있는지
                if (downloadBundleList.Count > 0)
                {
                    // 네트워크 문제가 있으면 다운로드 안 함
                    if (!LoginManager.Instance.IsLoginProcessSuccess)
                    {
                        // Network 문제
                        MessageBoxUtility.MessageBoxConfirm(
                            LanguageUtility.GetDescription("INTERNET_CONNECT_ERROR"));
                        // Leaves the coroutine before any loading block, download or ad prompt, so
                        // an ad item with missing bundles shows only the network error and stays
                        // unselected.
                        yield break;
                    }
                    // The loading block stays up until checkProcessDone is set at the end of this
                    // coroutine, or until this cell's object becomes inactive in the hierarchy.
                    LoadingBlockUtility.Loading(gameObject, 0.0f, () => checkProcessDone || !gameObject.activeInHierarchy);
                    // Waits in one-second steps while another bundle download thread is running,
                    // and only then starts this list's download.
                    while (AssetBundleManager.Instance.IsThreadDownLoading)
                    {
                        yield return WaitSecond.Get(1f);
                    }

                    // bundle 다운로드
                    CommonUtility.StartCoroutine(AssetBundleManager.Instance.BundleDownLoadListThread(downloadBundleList,
                        errorMsg => {
                            // A failed download shows its message and reports false. SelectItem is
                            // then blocked unless the item is a default resource.
                            MessageBoxUtility.MessageBoxConfirm(errorMsg);
                            isDownloadDone = false;
                        },
                        () => { isDownloadDone = true; }));
                }
                else // 바로 다운로드 완료 됨
                {
                    // Every needed bundle is cached, so no download is started.
                    isDownloadDone = true;
                }
            }
            else // 바로 다운로드 완료 됨
            {
                isDownloadDone = true;
            }

            // ad 처리
            if (_isADItem && !_isADPurchase)
            {
                // For an ad item not yet bought, confirm runs the reward flow and cancel reports
                // adResult false. A download started above keeps running either way, so its
                // bundles can be cached even when the ad is declined.
                MessageBoxUtility.MessageBoxConfirmCancel(LanguageUtility.GetDescription("AD_REWARD_MSG_PARTS_CHECK"), () =>
                {
                    FirebaseEvent firEvent = FirebaseEvent.None;
                    // Parts and Motion log the character ad event, and every other type logs the
                    // main-screen ad event.
                    if (_currentInfo.Type == ThumbnailType.Parts || _currentInfo.Type == ThumbnailType.Motion)
                    {
                        firEvent = FirebaseEvent.character_Rewards_advertising_button_touch;
                    }
                    else
                    {
                        firEvent = FirebaseEvent.main_Rewards_advertising_button_touch;
                    }
                    FirebaseLogEvnet.FirebaseEventLog(firEvent);

                    bool IsLoadingCompleted = false;
                    // A second loading block covers the ad itself. Either ad callback sets
                    // IsLoadingCompleted to close it.
                    LoadingBlockUtility.Loading(gameObject, () => IsLoadingCompleted);

                    // Succ tells whether the reward was earned. Only then is the purchase recorded
                    // for the type, the purchase data saved, both lists refreshed and the reward
                    // message shown. A false Succ just reports a failed ad.
                    ADUtility.ShowRewardAD(Succ =>
                    {
                        IsLoadingCompleted = true;
                        if (Succ)
                        {
                            switch (_currentInfo.Type)
                            {
                                case ThumbnailType.Preset:
                                    OffLineDataManager.Instance.PurchaseInfo.AddADPurchasePresetItem(_currentInfo.Index);
                                    FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_preset_rewards_get);
                                    break;
                                case ThumbnailType.Parts:
                                    OffLineDataManager.Instance.PurchaseInfo.AddADPurchasePartsItem(_currentInfo.Index);
                                    FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.character_Rewards_get);
                                    break;
                                case ThumbnailType.BG:
                                case ThumbnailType.SpeechBubble:
                                case ThumbnailType.Decoration_2D:
                                case ThumbnailType.Decoration_3D:
                                    OffLineDataManager.Instance.PurchaseInfo.AddADPurchaseDecorationItem(_currentInfo.Index);
                                    FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_rewards_get);
                                    break;
                                case ThumbnailType.Motion:
                                    OffLineDataManager.Instance.PurchaseInfo.AddADPurchaseMotionItem(_currentInfo.Index);
                                    FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.character_Rewards_get);
                                    break;
                            }
                            // 광고 본거 저장함
                            OffLineDataManager.Instance.SavePurchaseInfoData();

                            // Both the regular and the big thumbnail lists are refreshed after the
                            // save, so both are refreshed from the updated purchase info.
                            ThumbnailScrollController.Instance.RefreshList();
                            ThumbnailBigScrollController.Instance.RefreshList();

                            MessageBoxUtility.MessageBoxConfirm(
                                LanguageUtility.GetDescription("AD_REWARD_MSG_GET_ITEM"));
                            adResult = true;
                        }
                        else
                        {
                            adResult = false;
                        }
                    },
                    (errorMsg) => {
                        // An ad error closes its loading block, shows the message and counts as a
                        // failed ad.
                        IsLoadingCompleted = true;
                        MessageBoxUtility.MessageBoxConfirm(errorMsg);
                        adResult = false;
                    }
                    );

                }, () => {
                    {
                        adResult = false;
                    }
                });
            }
            else
            {
                // Free items and items already unlocked by an ad need no ad step.
                adResult = true;
            }

            // 광고 시청 완료 및 Asset Bundle 다운로드 완료까지 기다림
            while (!adResult.HasValue || !isDownloadDone.HasValue)
            {
                // Polls once a second until both the ad step and the download step have reported,
                // whichever order they finish in.
                yield return WaitSecond.Get(1f);
            }

            // 광고 보기가 성공 했고 Asset bundle 다운로드도 성공 했으면 base를 변경함
            if (adResult.Value == true && adResult != null)
            {
                // Selection needs a successful ad step plus either a default resource or a
                // successful download. For example, a successful ad with a failed download leaves
                // the item unselected.
                if (isDefaultResource || (isDownloadDone.Value == true && isDownloadDone != null))
                {
                    SelectItem();
                }
            }

            // Set last, so the first loading block closes only after any selection has run.
            checkProcessDone = true;
        }

        /// <summary>
        /// 현재 아이템 선택
        /// </summary>
        private void SelectItem()
        {
            // A preset rebuilds the whole scene, while every other type adds one element to the
            // scene or changes one element.
            switch (_currentInfo.Type)
            {
                case ThumbnailType.Preset:
                    // Background, 3D objects and UI items are cleared first, so the preset's
                    // contents replace what was there instead of mixing with it.
                    DecorationBGController.Instance.InitBG();
                    DecorationObjectListController.Instance.DeleteItemAll();
                    DecorationUIListController.Instance.DeleteItemAll();

                    // preset 정보 받아옴
                    PresetScriptableObject data = PresetItemUtility.GetPresetData(_currentInfo.Index);
                    // A missing preset asset leaves the scene cleared with nothing added.
                    if (data != null)
                    {
                        DecorationInfoData presetData = data.PresetData;
                        DecorationBGController.Instance.SetBG(presetData.BGItemIndex);
                        
                        // 캐릭터 셋팅
                        for (int i = 0; i < presetData.DecorationCharacterList.Count; i++)
                        {
                            DecorationCharacter decorationCharacterInfo = presetData.DecorationCharacterList[i];
                            // Each character is recreated with its saved gender, parts list,
                            // position, rotation, scale, depth value and animation index.
                            DecorationObjectListController.Instance.AddAvatar(decorationCharacterInfo.Gender,
                                                                              decorationCharacterInfo.PartsList,
                                                                              decorationCharacterInfo.Position,
                                                                              decorationCharacterInfo.Rotation,
                                                                              decorationCharacterInfo.Scale,
                                                                              decorationCharacterInfo.ZValue,
                                                                              decorationCharacterInfo.AnimationIndex);
                        }

                        // 3D Object 셋팅
                        for (int i = 0; i < presetData.DecorationObjectList.Count; i++)
                        {
                            DecorationObject decorationObject = presetData.DecorationObjectList[i];
                            DecorationObjectListController.Instance.AddObjectItem( decorationObject.ItemIndex,
                                                                                   decorationObject.Position,
                                                                                   decorationObject.Rotation,
                                                                                   decorationObject.Scale,
                                                                                   decorationObject.ZValue);
                        }

                        // SpeechBubble 셋팅
                        for(int i = 0; i < presetData.DecorationUISpeechBubbleList.Count; i++)
                        {
                            LocalDecorationUISpeechBubble speechBubbleData = presetData.DecorationUISpeechBubbleList[i];
                            // Speech bubbles are added with their description text, and the plain
                            // 2D UI items below get a position only.
                            DecorationUIListController.Instance.AddUIItem(speechBubbleData.ItemIndex, speechBubbleData.Position, speechBubbleData.DescriptionText);
                        }

                        // 2D UI 셋팅
                        for (int i = 0; i < presetData.DecorationUIList.Count; i++)
                        {
                            DecorationUI decorationUI = presetData.DecorationUIList[i];
                            DecorationUIListController.Instance.AddUIItem(decorationUI.ItemIndex, decorationUI.Position);
                        }
                    }
                    break;

                case ThumbnailType.Parts:
                    DecorationCharacterController.Instance.EquipParts(_currentInfo.Index);
                    break;
                case ThumbnailType.BG:
                    DecorationBGController.Instance.SetBG(_currentInfo.Index);
                    break;
                case ThumbnailType.Decoration_3D:
                    // Single items are added by index alone, without the transform values a preset
                    // supplies.
                    DecorationObjectListController.Instance.AddObjectItem(_currentInfo.Index);
                    break;
                case ThumbnailType.SpeechBubble:
                case ThumbnailType.Decoration_2D:
                    DecorationUIListController.Instance.AddUIItem(_currentInfo.Index);
                    break;
                // The motion is applied through the character controller, and the list refresh
                // below then updates the motion highlight.
                case ThumbnailType.Motion:
                    DecorationCharacterController.Instance.ChangeMotion(_currentInfo.Index);
                    break;
            }

            // bg 인 경우는 refresh 안 함
            if(_currentInfo.Type != ThumbnailType.BG)
                ThumbnailScrollController.Instance.RefreshList();
        }

        /// <summary>
        /// 선택
        /// </summary>
        /// <param name="isSelect"></param>
        private void SelectItem(bool isSelect)
        {
            // Overload that only sets the selection highlight. It does nothing when no select
            // image is assigned.
            if (_selectImage)
            {
                _selectImage.enabled = isSelect;
            }
        }

        /// <summary>
        /// Thumbnail Item setting
        /// </summary>
        /// <param name="scrollInfo"></param>
        public void SetThumbnailItem(ThumbnailScrollInfo scrollInfo)
        {
            // Stored even when null, so RefreshCharacterItem later re-binds exactly this value.
            _currentInfo = scrollInfo;

            // 아이템이 없으면 UI 비활성화
            if (_currentInfo == null)
            {
                // A null info hides the whole cell and returns early, leaving the images and ad
                // flags from the previous binding as they were.
                EnableUI(false);
                return;
            }
            EnableUI(true);

            // The highlight is cleared first, and only parts and motions can turn it back on: a
            // part when it is equipped, a motion when its index equals the current motion index.
            SelectItem(false);
            if (_currentInfo.Type == ThumbnailType.Parts)
            {
                int partsIndex = _currentInfo.Index;

                //현재 장착한 파츠인지를 확인하여 인식
                bool isCurrent = DecorationCharacterController.Instance.IsEquipParts(partsIndex);
                SelectItem(isCurrent);
            }
            else if (_currentInfo.Type == ThumbnailType.Motion)
            {
                bool isCurrent = (_currentInfo.Index == DecorationCharacterController.Instance.GetCurrentMotionIndex());
                SelectItem(isCurrent);
            }

            // none인 경우는 thumbnail 이미지 숨김
            bool isNoneItem = (_currentInfo.Index == -100);
            // The none entry keeps its sprite assignment below, but its image stays disabled. The
            // ad flags set next feed the ad icon here and the prompt in the click process.
            _thumbnailImage.enabled = !isNoneItem;

            // ad item check
            _isADItem = IsADItem(scrollInfo.Type, scrollInfo.Index);

            // ad 구매 check
            _isADPurchase = IsADPurchaseItem(scrollInfo.Type, scrollInfo.Index);

            // 이미지 setting
            _thumbnailImage.sprite = GetThumbnailSprite(scrollInfo.Type, scrollInfo.Index);
            // ad item icon
            _adItemImage.enabled = _isADItem && !_isADPurchase;

            // new item icon
            bool isNewItem = IsNewItem(scrollInfo.Type, scrollInfo.Index);
            // The new badge follows the CSV IsNew flag alone, whatever the purchase state.
            _newImage.enabled = isNewItem;

            // 버튼 interactive
            bool isValidThumbnailBundle = IsValidThumbnailBundle(scrollInfo.Type, scrollInfo.Index);
            // The none entry stays clickable even without a valid thumbnail bundle, because
            // OnClickItem handles it without loading anything.
            _thumbnailBtn.interactable = isValidThumbnailBundle || isNoneItem;
        }

        /// <summary>
        /// 캐릭터 업데이트 될 때마다 refresh
        /// </summary>
        public void RefreshCharacterItem()
        {
            // Re-runs the full binding with the stored info, so the equip and motion highlights
            // and the ad icon follow the current state.
            SetThumbnailItem(_currentInfo);
        }

        /// <summary>
        /// 활성화
        /// </summary>
        /// <param name="enable"></param>
        public void EnableUI(bool enable)
        {
            // Skips SetActive when the state is unchanged. _isEnable starts true, so the first
            // EnableUI(true) does nothing.
            if (_isEnable == enable)
                return;

            _isEnable = enable;
            _uiGroup.SetActive(enable);
        }

        /// <summary>
        /// 클릭한 아이템 처리
        /// </summary>
        public void OnClickItem()
        {
            // Parts and motions handle removal of the current item and the none entry here,
            // without the download or ad process. Every other case falls through to that process.
            if (_currentInfo.Type == ThumbnailType.Parts)
            {
                int partsIndex = _currentInfo.Index;

                //현재 장착한 파츠라면 없애고 종료
                bool isCurrent = DecorationCharacterController.Instance.IsEquipParts(partsIndex);
                if (isCurrent)
                {
                    // Tapping the equipped part removes it, and the list refresh clears its
                    // highlight.
                    DecorationCharacterController.Instance.RemoveParts(partsIndex);
                    if (_currentInfo.Type != ThumbnailType.BG)
                    {
                        ThumbnailScrollController.Instance.RefreshList();
                    }
                    return;
                }

                // none 이면 none으로 선택
                if (_currentInfo.Index == -100)
                {
                    // The none entry resets the part category currently shown by the scroll
                    // controller to its default part.
                    DecorationCharacterController.Instance.SetDefaultParts(
                                                 ThumbnailScrollController.Instance.CurrentParts);

                    if (_currentInfo.Type != ThumbnailType.BG)
                    {
                        ThumbnailScrollController.Instance.RefreshList();
                    }
                    return;
                }
            }
            else if (_currentInfo.Type == ThumbnailType.Motion)
            {
                bool isCurrent = (_currentInfo.Index == DecorationCharacterController.Instance.GetCurrentMotionIndex());
                if (isCurrent)
                {
                    // Tapping the current motion resets the character to motion index 0.
                    DecorationCharacterController.Instance.ChangeMotion(0);
                    ThumbnailScrollController.Instance.RefreshList();

                    return;
                }

                if (_currentInfo.Index == -100)
                {
                    // The none motion entry also resets to motion index 0.
                    DecorationCharacterController.Instance.ChangeMotion(0);
                    ThumbnailScrollController.Instance.RefreshList();

                    return;
                }
            }

            if (_currentInfo.Type == ThumbnailType.Preset)
            {
                // Presets replace the whole scene, so they ask for confirmation first. The cancel
                // choice only logs an event.
                MessageBoxUtility.MessageBoxConfirmCancel(LanguageUtility.GetDescription("MAIN_PRESET_CHANGE_POPUP"), () =>
                {
                    FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_preset_O_button_touch);
                    // 없거나 장착 후 resource load 작업 진행
                    StartCoroutine(ThumbnailClickCheckProcess());
                },
                () =>
                {
                    FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_preset_X_button_touch);
                });
            }
            else
            {
                // 없거나 장착 후 resource load 작업 진행
                StartCoroutine(ThumbnailClickCheckProcess());
            }
        }
    }
}
