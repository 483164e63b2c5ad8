/*
 * Shows a popup that lists purchasable package items grouped into tabs by item type. OpenPop
 * registers the popup with the current scene, hides tabs whose type has no items, and highlights
 * the default tab. It then activates the object and plays the open tween; the default tab's list
 * is loaded only once that tween finishes. A tab click re-highlights the tabs and reloads the
 * scroll list for that type. Closing unregisters the popup first, then tweens out and deactivates
 * the object when the tween ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    public class PackageItemPop : CommonBehaviour, IPopUp
    {
        public Canvas[] canvas { get => _canvas; }
        public GameObject[] cameraDependencyObjectList { get => _cameraDependencyObjectList; }

        /// <summary>
        /// Settings for one tab in the Inspector. Each entry ties an item type to its button and
        /// label, and to the label color used while that tab is selected.
        /// </summary>
        [Serializable]
        public class PackageTabInfo
        {
            public PackageItemType ItemType;
            public Button TabButton;
            public Text TabText;
            public Color SelectTextColor;
        }


        [Header("[UI Group]")]  
        [SerializeField] private GameObject _uiGroup;
        [Header("[UI Group]")]
        [SerializeField] private Image _bg;

        [Header("[Tab Inff List]")]
        [SerializeField] private PackageTabInfo[] _tabInfoList;

        [Header("[Tab Text Coloe]")]
        [SerializeField] private Color _defaultTextColor;

        [Header("[PackageItem Scroll Controller]")]
        [SerializeField] private PackageScrollController _packageScrollController;

        [SerializeField, Header("[UI Canvas]")]
        private Canvas[] _canvas;

        [SerializeField, Header("[DependencyObjectList]")]
        private GameObject[] _cameraDependencyObjectList;

        /// <summary>
        /// OpenPop uses this type both to highlight a tab and to load the first list.
        /// </summary>
        [Header("[디폴트로 선택되는 탭]")]
        [SerializeField] private PackageItemType _defaultSelectTab = PackageItemType.Naver;


        public void AddPopUpIInterface()
        {
            var scene = GameManager.SceneCtr.GetScene<SceneBase>();
            scene.AddPopUp(this);
        }
        public void RemovePopUpIInterface()
        {
            var scene = GameManager.SceneCtr.GetScene<SceneBase>();
            scene.RemovePopUp(this);
        }
        /// <summary>
        /// The flag is not read, so every close request runs the same ClosePop sequence.
        /// </summary>
        public void ClosePopUp(bool isUnconditional = false)
        {
            ClosePop();
        }

        /// <summary>
        /// Copying ItemType into a local gives each listener its own type value. Each tab button
        /// then reports the type it was configured with.
        /// </summary>
        private void Awake()
        {
            foreach (var tabInfo in _tabInfoList)
            {
                var itemType = tabInfo.ItemType;
                tabInfo.TabButton.onClick.AddListener(() => OnClickPackageItemTab(itemType));
            }
        }

        /// <summary>
        /// The popup leaves the scene's popup list right away, before the close tween starts. The
        /// GameObject is deactivated only in the tween's completion callback.
        /// </summary>
        private void ClosePop()
        {
            RemovePopUpIInterface();
            TweenAnimationUtility.ClosePopUpTween(_uiGroup, _bg, 0.0f, () =>
            {
                this.gameObject.SetActive(false);

            });
        }

        private void SetEnableTab()
        {
            //해당 확장의 타입 데이터가 비어있으면 탭을 없앤다.
            for (int i = 0; i < _tabInfoList.Length; i++)
            {
                var tabInfo = _tabInfoList[i];
                List<PackageItemCSVData> list = PackageItemUtility.GetPackageItemList(tabInfo.ItemType);
                tabInfo.TabButton.gameObject.SetActive(list.Count > 0);
            }
        }

        /// <summary>
        /// The selected tab's button is made non-interactable, so it cannot be clicked again. It
        /// gets its own SelectTextColor, and every other tab falls back to _defaultTextColor.
        /// </summary>
        private void SelectTab(PackageItemType selectType)
        {
            for (int i = 0; i < _tabInfoList.Length; i++)
            {
                var tabInfo = _tabInfoList[i];
                bool isSelect = tabInfo.ItemType == selectType;

                tabInfo.TabButton.interactable = !isSelect;
                tabInfo.TabText.color = isSelect ? tabInfo.SelectTextColor : _defaultTextColor;
            }
        }

        private void SetPackageItemScroll(PackageItemType selectType)
        {
            _packageScrollController.LoadData(selectType);
        }

        public void OpenPop()
        {
            AddPopUpIInterface();
            SetEnableTab();
            SelectTab(_defaultSelectTab);
            this.gameObject.SetActive(true);
            // The list is filled only after the open tween completes, so the scroll view is built
            // once the popup is fully shown.
            TweenAnimationUtility.OpenPopUpTween(_uiGroup, _bg, 0.0f, () =>
            {
                SetPackageItemScroll(_defaultSelectTab);
            });
        }

        public void OnClickPackageItemTab(PackageItemType selectType)
        {
            SelectTab(selectType);
            SetPackageItemScroll(selectType);
        }

        public void OnClickClose()
        {
            ClosePop();
        }
    }
}
