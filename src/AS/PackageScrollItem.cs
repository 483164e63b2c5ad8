/*
 * A table cell that shows one package item, identified by its index: thumbnail, type-based
 * background color, localized name, and either the localized price or a purchased label. The
 * purchase button is disabled for items already bought. The preview button appears only when the
 * item has a preview link. The stored index lets RefreshContent and both click handlers look up
 * the same item again. A purchase runs behind a loading block, and success refreshes this cell.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    public class PackageScrollItem : TableViewCell<int>
    {
        [Header("[BG]")]
        [SerializeField] private Image _bg;
        [SerializeField] private Color[] _bgColor;

        [Header("[PackageItem Image]")]
        [SerializeField] private Image _packageItemImage;

        [Header("[Purchase Button]")]
        [SerializeField] private Button _purchaseButton;

        [Header("[Preview Button]")]
        [SerializeField] private Button _previewButton;

        [Header("[Text]")]
        [SerializeField] private Text _packageItemNameText;
        [SerializeField] private Text _packageItempPriceText;

        private int _index; // 이 cell의 idx, 나중에 전체 갱신할 때 활용

        public override void UpdateContent(int packageItemIndex)
        {
            _index = packageItemIndex;

            PackageItemCSVData packageItemData = PackageItemUtility.GetPackageItemInfo(packageItemIndex);

            // With no data for the index, the cell keeps whatever it showed before.
            if (packageItemData == null)
            {
                return;
            }
            Sprite showPackageImage = PackageItemUtility.GetPackageItemThumbnailImage(packageItemIndex);
            if (showPackageImage)
            {
                _packageItemImage.sprite = showPackageImage;
                _packageItemImage.enabled = true;
            }
            else
            {
                _packageItemImage.enabled = false;
            }

            // The enum value minus one selects the color, so type value 1 maps to _bgColor[0]. A
            // type value of 0, or one past the array's end, leaves the background color unchanged.
            int currentColorIndex = (int)packageItemData.ItemType - 1;
            if (currentColorIndex >= 0 && _bgColor.Length > currentColorIndex)
            {
                _bg.color = _bgColor[currentColorIndex];
            }
            bool isPurchased = OffLineDataManager.Instance.PurchaseInfo.IsPurchasePackageItem(packageItemIndex);
            _packageItemImage.sprite = PackageItemUtility.GetPackageItemThumbnailImage(packageItemIndex);
            _packageItemNameText.text = LanguageUtility.GetDescription(packageItemData.PackageItemNameCode);
            if (isPurchased)
            {
                _packageItempPriceText.text = LanguageUtility.GetDescription("PURCHASE_BTN_DONE");
            }
            else
            {
                _packageItempPriceText.text = Purchaser.GetLocalizePrice(packageItemData.ProductID);
            }

            // Purchased items show the done label instead of a price and cannot be bought again.
            _purchaseButton.interactable = !isPurchased;
            _previewButton.gameObject.SetActive(!string.IsNullOrEmpty(packageItemData.PreviewLinkURL));
        }

        public override void RefreshContent()
        {
            UpdateContent(_index);
        }

        public override void DisableContent()
        {

        }

        public override void SelectContent(int selectIndex)
        {

        }

        public void OnClickPackageItem()
        {
            // A purchase needs a completed login; otherwise a message box is shown and nothing
            // else happens.
            if (!LoginManager.Instance.IsLoginProcessSuccess)
            {
                MessageBoxUtility.MessageBoxConfirm(LanguageUtility.GetDescription("MAIN_DONOT_STARTLOGIN_ERROR"));
                return;
            }
            PackageItemCSVData packageItemData = PackageItemUtility.GetPackageItemInfo(_index);
            if (packageItemData == null)
            {
                return;
            }
            // The loading block is given a predicate that reads this flag. The success and failure
            // callbacks both set the flag to true, so the block ends either way.
            bool IsLoadingCompleted = false;
            LoadingBlockUtility.Loading(this.gameObject, () => IsLoadingCompleted);
            Purchaser.BuyProductID(packageItemData.ProductID, (string productId, string payId, string transactionID) =>
            {
                IsLoadingCompleted = true;

                // After a successful purchase this cell is redrawn from current purchase data. The
                // main icon position is updated using the ad-skip state. The banner is turned off
                // only when ad skip is now set.
                RefreshContent();
                MainIconUI.Instance.ChangeIconPosition(OffLineDataManager.Instance.PurchaseInfo.IsADSkip);
                if (OffLineDataManager.Instance.PurchaseInfo.IsADSkip)
                {
                    ADUtility.EnableBanner(false);
                }
            }, (string errorMsg) =>
            {
                IsLoadingCompleted = true;
                MessageBoxUtility.MessageBoxConfirm(errorMsg);
            });
        }

        public void OnClickPreview()
        {
            PackageItemCSVData packageItemData = PackageItemUtility.GetPackageItemInfo(_index);
            if (packageItemData == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(packageItemData.PreviewLinkURL))
            {
                Application.OpenURL(packageItemData.PreviewLinkURL);
            }
        }
    }
}
