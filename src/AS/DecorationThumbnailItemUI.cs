/*
 * One slot of the saved-decoration list: a "plus" slot that saves the current scene, or a
 * thumbnail slot for a saved scene. Saving captures a screenshot first and records the background,
 * object list, and UI list only if the capture succeeds. It then reloads the list. Loading clears
 * the background, objects, and UI, then rebuilds them from the saved entry. Once three or more
 * scenes are saved, a new save requires a rewarded ad. Loading may show an interstitial ad, based
 * on a counter kept in the user data.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    public class DecorationThumbnailItemUI : CommonBehaviour
    {
        [Header("[UI Group]")]
        [SerializeField] private GameObject _uiGroup;

        [Header("[Thumbnail Group]")]
        [SerializeField] private GameObject _thumbnailGroup;

        [Header("[Plus Group]")]
        [SerializeField] private GameObject _plusGroup;

        [Header("[Thumbnail Image]")]
        [SerializeField] private Image _thumbnailImage;

        [Header("[AD Icon]")]
        [SerializeField] private Image _adIcon;

        private DecorationThumbnailScrollInfo _currentInfo = null;

        bool _isEnable = true;

        private void SaveDecoration()
        {
            // The index is taken before capture and used for both the screenshot and the data
            // entry, which ties them together.
            int index = OffLineDataManager.Instance.DecorationInfo.GetNextDecorationIndex();

            CaptureScreenShotUtility.CaptureScreenShotLocalDecoration(index, TextureFormat.ARGB32, (isSucc, errorMsg) =>
            {
                if (isSucc)
                {
                    // Stores the current BG index and the live object and UI lists under the new
                    // index.
                    OffLineDataManager.Instance.DecorationInfo.AddDecorationData(index
                    , DecorationBGController.Instance.BGItemIndex
                    , DecorationObjectListController.Instance.ObjectItemList
                    , DecorationUIListController.Instance.UIItemList);

                    OffLineDataManager.Instance.DecorationInfo.LoadDecorationThumbnail(index);
                    OffLineDataManager.Instance.SaveDecorationInfoData();
                    // Reloads after saving, so the new thumbnail appears in the list.
                    DecorationThumbnailScrollController.Instance.LoadData();
                    DecorationThumbnailScrollController.Instance.RefreshList();
                }
                else
                {
                    MessageBoxUtility.MessageBoxConfirm(errorMsg);
                }
            });
        }

        private void LoadDecoration()
        {
            // If no entry exists for the index, nothing is cleared and the scene stays as it is.
            DecorationInfoData info = OffLineDataManager.Instance.DecorationInfo.GetDecorationInfo(_currentInfo.DecorationDataIndex);
            if (info != null)
            {
                // Clears everything first so the saved items are not mixed with the current ones.
                DecorationBGController.Instance.InitBG();
                DecorationObjectListController.Instance.DeleteItemAll();

                DecorationUIListController.Instance.DeleteItemAll();

                DecorationBGController.Instance.SetBG(info.BGItemIndex);
                for (int i = 0; i < info.DecorationCharacterList.Count; i++)
                {
                    DecorationCharacter characterInfo = info.DecorationCharacterList[i];
                    DecorationObjectListController.Instance.AddAvatar(characterInfo.Gender
                                                                    , characterInfo.PartsList
                                                                    , characterInfo.Position
                                                                    , characterInfo.Rotation
                                                                    , characterInfo.Scale
                                                                    , characterInfo.ZValue
                                                                    , characterInfo.AnimationIndex);
                }
                for (int i = 0; i < info.DecorationObjectList.Count; i++)
                {
                    DecorationObject objectInfo = info.DecorationObjectList[i];
                    DecorationObjectListController.Instance.AddObjectItem(objectInfo.ItemIndex
                        , objectInfo.Position, objectInfo.Rotation, objectInfo.Scale, objectInfo.ZValue);
                }

                for (int i = 0; i < info.DecorationUISpeechBubbleList.Count; i++)
                {
                    LocalDecorationUISpeechBubble uiInfo = info.DecorationUISpeechBubbleList[i];
                    // Speech bubbles are restored with their saved text; plain UI items below get
                    // an empty string.
                    DecorationUIListController.Instance.AddUIItem(uiInfo.ItemIndex, uiInfo.Position, uiInfo.DescriptionText);
                }
                for (int i = 0; i < info.DecorationUIList.Count; i++)
                {
                    DecorationUI uiInfo = info.DecorationUIList[i];
                    DecorationUIListController.Instance.AddUIItem(uiInfo.ItemIndex, uiInfo.Position, string.Empty);
                }

            }
        }


        public void SetDecorationThumbnailItem(DecorationThumbnailScrollInfo info)
        {
            _currentInfo = info;
            // Both groups are hidden first, so only the group for the current type stays visible.
            _thumbnailGroup.SetActive(false);
            _plusGroup.SetActive(false);

            switch (info.ScrollType)
            {
                case DecorationThumbnailScrollType.Plus:
                    _plusGroup.SetActive(true);
                    // The AD icon appears at three or more saves, the same count at which
                    // OnClickSave asks for a rewarded ad.
                    _adIcon.enabled = OffLineDataManager.Instance.DecorationInfo.DecorationInfoDataList.Count >= 3;

                    break;
                case DecorationThumbnailScrollType.Thumbnail:
                    _thumbnailGroup.SetActive(true);

                    _thumbnailImage.sprite = OffLineDataManager.Instance.DecorationInfo.GetDecorationThumbnailsprite(info.DecorationDataIndex);
                    break;
            }
        }

        public void RefreshCharacterItem()
        {
            SetDecorationThumbnailItem(_currentInfo);
        }

        public void EnableUI(bool enable)
        {
            if (_isEnable == enable)
            {
                return;
            }
            _isEnable = enable;

            _uiGroup.SetActive(enable);
        }

        public void OnClickThumbnailI()
        {
            MessageBoxUtility.MessageBoxConfirmCancel(LanguageUtility.GetDescription("SAVE_MSG_LOADING"), () =>
            {
                // A purchased ad skip loads at once and leaves the ad counter alone.
                if (OffLineDataManager.Instance.PurchaseInfo.IsADSkip)
                {
                    LoadDecoration();
                    return;
                }

                LocalUserInfoData userInfo = OffLineDataManager.Instance.UserInfo;
                // Ad rules come from the user's TestType. Without a config row, the load happens
                // without counting.
                IntersstitialAdCSVData adInfo = IntersstitialAdUtility.GetInterstitialADInfo(userInfo.TestType);

                if (adInfo != null)
                {
                    int increaseCount = adInfo.SaveIncreaseCount;
                    int viewAdCount = adInfo.ViewADCount;

                    // Each load adds SaveIncreaseCount. For example, increase 1, ViewADCount 3,
                    // and AdCount 2 reach 3, which shows the ad; a successful ad subtracts 3,
                    // leaving 0.
                    userInfo.AdCount += increaseCount;

                    if (userInfo.AdCount >= viewAdCount)
                    {
                        ADUtility.ShowInterstitialAD(() =>
                        {
                            // The scene loads only after the ad completes successfully.
                            LoadDecoration();

                            userInfo.AdCount -= viewAdCount;
                            OffLineDataManager.Instance.SaveUserInfoData();

                        }, (errorMsg) =>
                        {
                            // On ad failure the thumbnail panel closes and the error is shown; no
                            // load happens.
                            ThumbnailUI.Instance.OnClickClose();
                            MessageBoxUtility.MessageBoxConfirm(errorMsg);
                        });
                    }
                    else
                    {
                        LoadDecoration();
                        // Below the threshold the increased count is saved so the next load keeps
                        // counting from it.
                        OffLineDataManager.Instance.SaveUserInfoData();
                    }
                }
                else
                {
                    LoadDecoration();
                }

            });
        }


        public void OnClickDelete()
        {
            MessageBoxUtility.MessageBoxConfirmCancel(LanguageUtility.GetDescription("DECORATION_DATA_DELETE"), () =>
            {
                // After the confirmation, the entry is deleted, the data saved, and the list
                // reloaded and refreshed.
                OffLineDataManager.Instance.DecorationInfo.DeleteDecorationData(_currentInfo.DecorationDataIndex);
                OffLineDataManager.Instance.SaveDecorationInfoData();
                DecorationThumbnailScrollController.Instance.LoadData();
                DecorationThumbnailScrollController.Instance.RefreshList();
            });
        }

        public void OnClickSave()
        {
            // The hard cap is checked first, so a full list never reaches the ad prompt.
            if (OffLineDataManager.Instance.DecorationInfo.DecorationInfoDataList.Count >= ConstantUtility.DECORATION_MAX_COUNT)
            {
                MessageBoxUtility.MessageBoxConfirm(LanguageUtility.GetDescription("NOT_EMPTY_DECORATION_DATA_SAVE_SLOT"));

                return;
            }
            if (OffLineDataManager.Instance.DecorationInfo.DecorationInfoDataList.Count >= 3)
            {
                MessageBoxUtility.MessageBoxConfirmCancel(LanguageUtility.GetDescription("AD_REWARD_MSG_SAVE_CHECK"), () =>
                {
                    bool IsLoadingCompleted = false;
                    // The loading block waits on IsLoadingCompleted, which the closure captures;
                    // both ad callbacks set it, so the block ends on success or error.
                    LoadingBlockUtility.Loading(gameObject, () => { return IsLoadingCompleted; });

                    ADUtility.ShowRewardAD((Succ) =>
                    {
                        IsLoadingCompleted = true;
                        // The save happens only when the reward callback reports success.
                        if (Succ)
                        {
                            SaveDecoration();
                        }
                    }, (errorMsg) =>
                    {
                        IsLoadingCompleted = true;
                        MessageBoxUtility.MessageBoxConfirm(errorMsg);
                    });
                });
            }
            else
            {
                SaveDecoration();
            }
        }


    }
}
