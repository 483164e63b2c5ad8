/*
 * Shows a download panel with a paged help-image carousel while LoginManager downloads bundles.
 * Awake subscribes to LoginManager events, and OnDestroy removes the same handlers, so
 * LoginManager.Instance must exist at both points. OnDownloadStart rewinds the carousel to the
 * first image, shows the panel and clears the gauge. Progress events refresh the text and fill,
 * and completion or error hides the panel again. The left and right buttons step _currentIndex
 * through MoveHelpImage, which slides _moveObject with LeanTween, toggles the buttons and swaps
 * the localized description.
 */
using UnityEngine;
using UnityEngine.UI;
namespace AS
{
    public class ProgressUI : CommonBehaviour
    {
        // Login Process UI
        [Header("[Login Process UI]")]
        [SerializeField] GameObject _loginProcessUIGroup;
        [SerializeField] Text _downloadText;
        [SerializeField] Image _downloadGauge;

        // 도움말
        [Header("[Image Count]")]
        [SerializeField] int _helpImageCount;

        [Header("[이동 관련]")]
        [SerializeField] GameObject _moveObject;
        [SerializeField] HorizontalLayoutGroup _layoutGroup;
        [SerializeField] float _moveTime = 0.2f;
        [SerializeField] float _moveX;
        [SerializeField] LeanTweenType _moveTweenType = LeanTweenType.linear;

        [Header("[버튼]")]
        [SerializeField] Button _leftButton;
        [SerializeField] Button _rightButton;

        // 설명 메세지
        [Header("[Description Text]")]
        [SerializeField] Text _descriptionText;

        /// <summary>
        /// Starts at 0 by default, so the Awake call disables the left button before any download
        /// begins.
        /// </summary>
        private int _currentIndex;

        private void Awake()
        {
            AddListener();

            // Stays hidden until OnDownloadStart.
            _loginProcessUIGroup.SetActive(false);

            SetButtonInteractable(_currentIndex);
        }

        void Start()
        {
        }

        private void OnDestroy()
        {
            RemoveListener();
        }

        #region Listener method
        void AddListener()
        {
            LoginManager.Instance.OnLoadingMessage += OnLoadingMessage;
            LoginManager.Instance.OnDownloadStart += OnDownloadStart;
            LoginManager.Instance.OnProgress += OnDownloadProgress;
            LoginManager.Instance.OnDownloadCompleted += OnDownloadCompleted;
            LoginManager.Instance.OnDownloadError += OnDownloadError;
        }

        void RemoveListener()
        {
            LoginManager.Instance.OnLoadingMessage -= OnLoadingMessage;
            LoginManager.Instance.OnDownloadStart -= OnDownloadStart;
            LoginManager.Instance.OnProgress -= OnDownloadProgress;
            LoginManager.Instance.OnDownloadCompleted -= OnDownloadCompleted;
            LoginManager.Instance.OnDownloadError -= OnDownloadError;
        }
        private void OnLoadingMessage(string msg) { }

        /// <summary>
        /// 다운로드 시작 + 1에피 이미지 호출 및 숫자 표시
        /// </summary>
        private void OnDownloadStart()
        {
            // Set below every valid index so the MoveHelpImage(0) call below is not stopped by its
            // equality check. For example, after paging to image 2, a new download still rewinds
            // to image 0.
            _currentIndex = -1;
            MoveHelpImage(_currentIndex + 1);

            _loginProcessUIGroup.SetActive(true);

            _downloadText.text = string.Empty;
            _downloadGauge.fillAmount = 0.0f;
        }

        /// <summary>
        /// 다운로드가 진행되는 과정에서 호출
        /// </summary>
        private void OnDownloadProgress(int currentCount, int maxCount, float downloadRate, string fileName)
        {
            // Truncates rather than rounds. A rate of 0.456 becomes 45.6 and then 45.
            string displayPercentValue = ((int)((downloadRate) * 100)).ToString(string.Empty);

            // Fills the localized template with the current count, the max count and the percent
            // string. fileName is not shown.
            _downloadText.text = string.Format(LanguageUtility.GetDescription("TITEL_NOTICE_BUNDLE"), currentCount, maxCount, displayPercentValue);
            // The gauge takes the raw rate, so it can sit slightly ahead of the truncated percent
            // text.
            _downloadGauge.fillAmount = downloadRate;
        }

        /// <summary>
        /// 다운로드 완료
        /// </summary>
        private void OnDownloadCompleted()
        {
            _loginProcessUIGroup.SetActive(false);
        }

        /// <summary>
        /// 다운로드 실패
        /// </summary>
        private void OnDownloadError()
        {
            _loginProcessUIGroup.SetActive(false);
        }
        #endregion

        #region Back help image method
        /// <summary>
        /// 도움말 이미지 이동
        /// </summary>
        private void MoveHelpImage(int index)
        {
            // MinMax bounds the index to the range 0 through _helpImageCount - 1. With 3 images, a
            // request for -1 becomes 0 and a request for 5 becomes 2.
            index = CommonUtility.MinMax(index, 0, _helpImageCount - 1);

            // After clamping, a click past either end lands on the current index and returns here,
            // so no tween restarts.
            if (index == _currentIndex)
                return;

            _currentIndex = index;

            SetButtonInteractable(index);

            SetDescriptionText(index);

            // 스프라이트 전부 이동 -> 스크롤뷰 내부에 캔버스가 있을 경우, canvas 갱신 전까지 공백이 노출되는 버그가 있으므로 로컬 위치를 캐면 이동시킬것
            float movePositionX = _moveX * index + _layoutGroup.spacing * index;
            // Each page is one _moveX width plus one layout spacing. With _moveX 800, spacing 20
            // and index 2, the target is 1640, so the object tweens to local x -1640 over
            // _moveTime.
            LeanTween.moveLocalX(_moveObject, -movePositionX, _moveTime).setEase(_moveTweenType);
        }

        private void SetButtonInteractable(int index)
        {
            // Only the first image disables left and only the last disables right. With
            // _helpImageCount 1, both buttons are disabled.
            _leftButton.interactable = !(index == 0);
            _rightButton.interactable = !(index == _helpImageCount - 1);
        }

        /// <summary>
        /// 설명 텍스트 변경
        /// </summary>
        private void SetDescriptionText(int index)
        {
            // Guide keys are 1-based, so index 0 reads BUNDLE_DOWNLOAD_GUIDE_1.
            int descriptionIndex = index + 1;
            _descriptionText.text = LanguageUtility.GetDescription("BUNDLE_DOWNLOAD_GUIDE_" + descriptionIndex.ToString());
        }

        /// <summary>
        /// 좌우 버튼
        /// </summary>
        public void OnClickLeft()
        {
            // Bounds are enforced in MoveHelpImage, not here.
            MoveHelpImage(_currentIndex - 1);
        }

        public void OnClickRight()
        {
            MoveHelpImage(_currentIndex + 1);
        }
        #endregion
    }
}
