/*
 * A review-request popup. OpenPop registers it with the current scene, activates it, and plays the
 * open tween. The review button opens the market URL and logs a success event. The close button
 * and the interface's ClosePopUp both log a cancel event. Every path ends in ClosePop, which
 * unregisters the popup, tweens it out, and deactivates it when the tween finishes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    public class ReviewPop : CommonBehaviour, IPopUp
    {
        public Canvas[] canvas { get => _canvas; }
        public GameObject[] cameraDependencyObjectList { get => _cameraDependencyObjectList; }

        [Header("[UI Group]")]  
        [SerializeField] private GameObject _uiGroup;
        [Header("[UI Group]")]
        [SerializeField] private Image _bg;


        [SerializeField, Header("[UI Canvas]")]
        private Canvas[] _canvas;

        [SerializeField, Header("[DependencyObjectList]")]
        private GameObject[] _cameraDependencyObjectList;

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
        /// Close requests that come through the popup interface are logged as a cancel, the same as
        /// the close button.
        /// </summary>
        public void ClosePopUp(bool isUnconditional = false)
        {
            FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_review_cancel_button_touch);
            ClosePop();
        }

        private void ClosePop()
        {
            // Unregistering happens at once, but the object stays active until the close tween's
            // callback runs.
            RemovePopUpIInterface();
            TweenAnimationUtility.ClosePopUpTween(_uiGroup, _bg, 0.0f, () =>
            {
                this.gameObject.SetActive(false);
            });
        }

        public void OpenPop()
        {
            AddPopUpIInterface();
            this.gameObject.SetActive(true);
            TweenAnimationUtility.OpenPopUpTween(_uiGroup, _bg, 0.0f, null);
        }

        public void OnClickReview()
        {
            Application.OpenURL(ConstantUtility.Market_URL);
            FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_review_success_button_touch);
            ClosePop();
        }

        public void OnClickClose()
        {
            FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_review_cancel_button_touch);
            ClosePop();
        }
    }
}
