/*
 * Builds and drives the horizontal bar of bottom menu icons, which opens a thumbnail panel per
 * icon type. LoadData copies the Inspector icon list into the table data and hands it to the table
 * view base, which creates BottomIconScrollItem cells. A cell click routes through the static
 * Instance to SelectIcon. SelectIcon remembers the chosen type, opens the matching ThumbnailUI
 * page, and hides the bar. AppearAction and DisAppearAction toggle the bar and its background
 * together and keep IsOpen in step with them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    [RequireComponent(typeof(ScrollRect))]
    public class BottomIconScrollController : TableViewController<BottomIconInfo>
    {
        /// <summary>
        /// Set in Awake, so it is null until this component has awoken; a later instance's Awake
        /// replaces it.
        /// </summary>
        private static BottomIconScrollController _instance = null;

        public static BottomIconScrollController Instance
        {
            get { return _instance; }
        }

        [Header("[Icon 정보]")]
        [SerializeField] private BottomIconInfo[] _iconInfoList;
        public BottomIconInfo[] IconInfoList
        {
            get { return _iconInfoList; }
        }

        [Header("[ThumbnailUI]")]
        [SerializeField] private ThumbnailUI _thumbnailUI;

        [Header("[BG]")]
        [SerializeField] private GameObject _bgObject;


        /// <summary>
        /// Holds the enum's default value until the first SelectIcon call, then the last selected
        /// type.
        /// </summary>
        private BottomIcon_Type _prevSelectIconType;
        private bool _isOpen = false;
        public bool IsOpen { get { return _isOpen; } }


        [Header("[Icon 가로 영역]")]
        [SerializeField] private float _baseWidth = 100f;
        protected override void Awake()
        {
            base.Awake();
            _instance = this;
        }
        /// <summary>
        /// Returns 0 for the height; every cell's size comes from the single width value below.
        /// </summary>
        protected override float CellHeightAtIndex(int index)
        {
            return 0;
        }
        protected override float CellWidthAtIndex(int index)
        {
            // Every cell gets the same width, so cell n starts at n × _baseWidth (with the default
            // 100, the third cell starts at 200).
            return _baseWidth;
        }

        public void LoadData()
        {
            // Scrolls back to the left edge before rebuilding, so a reload never keeps an offset
            // from a longer old list.
            CachedScrollRect.horizontalNormalizedPosition = 0;
            _tableData.Clear();

            for (int i = 0; i < _iconInfoList.Length; i++)
            {
                BottomIconInfo info = _iconInfoList[i];
                // The Preset icon is only shown when at least one preset item exists. For example,
                // with [Character, BG, Preset] and no presets, the table gets two cells.
                if (info.IconType == BottomIcon_Type.Preset)
                {
                    if (PresetItemUtility.GetPresetItemCount() == 0)
                    {
                        continue;
                    }
                }
                _tableData.Add(_iconInfoList[i]);
            }

            UpdateContents();
        }

        public void SelectIcon(BottomIconInfo selectIconInfo)
        {
            switch (_prevSelectIconType)
            {
                case BottomIcon_Type.Character:
                    {

                    }
                    break;

                case BottomIcon_Type.BG:
                    {

                    }
                    break;

                case BottomIcon_Type.Decoration_2D:
                    {

                    }
                    break;

                case BottomIcon_Type.Decoration_3D:
                    {

                    }
                    break;

                case BottomIcon_Type.SpeechBubble:
                    {

                    }
                    break;

                case BottomIcon_Type.Motion:
                    {

                    }
                    break;
            }


            // Stored before the panel opens, so the next call sees this selection as the previous
            // one.
            _prevSelectIconType = selectIconInfo.IconType;

            // Each type opens its own ThumbnailUI page. Every case except Motion and Preset also
            // logs an analytics event.
            switch (selectIconInfo.IconType)
            {
                case BottomIcon_Type.Character:
                    _thumbnailUI.SetThumbnailUI(ThumbnailType.Character);
                    FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_character_button_touch);
                    break;
                case BottomIcon_Type.BG:
                    _thumbnailUI.SetThumbnailUI(ThumbnailType.BG);
                    
                    FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_background_button_touch);
                    break;

                case BottomIcon_Type.Decoration_2D:
                    _thumbnailUI.SetThumbnailUI(ThumbnailType.Decoration_2D);
                    FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_2D_decoration_button_touch);
                    break;

                case BottomIcon_Type.Decoration_3D:
                    _thumbnailUI.SetThumbnailUI(ThumbnailType.Decoration_3D);
                    FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_3D_decoration_button_touch);
                    break;

                case BottomIcon_Type.SpeechBubble:
                    _thumbnailUI.SetThumbnailUI(ThumbnailType.SpeechBubble);
                    FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_speech_bubble_button_touch);
                    break;

                case BottomIcon_Type.Motion:
                    _thumbnailUI.SetThumbnailUI(ThumbnailType.Motion);
                    break;

                case BottomIcon_Type.Preset:
                    _thumbnailUI.SetThumbnailUI(ThumbnailType.Preset);
                    break;
            }


            // Selecting an icon always closes the bar, whatever type was chosen.
            DisAppearAction();
        }

        public void AppearAction()
        {
            gameObject.SetActive(true);
            _bgObject.SetActive(true);
            // Only AppearAction turns DecorationUIGroup on; DisAppearAction leaves that group as
            // it is.
            DecorationUIGroup.Instance.SetEnable(true);
            _isOpen = true;
        }

        public void DisAppearAction()
        {
            gameObject.SetActive(false);
            _bgObject.SetActive(false);
            _isOpen = false;
        }
    }
}
