/*
 * Runs a modal message box that shows one queued MessageInfo at a time. MessageBoxPop enqueues a
 * message, and when no box is active StartMessageBox dequeues it, registers the box as a pop-up
 * with the current scene, and lays out buttons for its type. It also starts a countdown or
 * wait-poll coroutine when the type needs one. Button handlers and ClosePopUp run the matching
 * callback, then EndMessageBox unregisters the pop-up and plays the close tween, whose callback
 * shows the next queued message. _messageState stays true from the first pop until the queue is
 * empty and the last close tween has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace AS
{
	public class MessageBox : DontDestroyOnLoadObject<MessageBox>, IPopUp, IPopUpBase
	{
		#region [Params]
		[SerializeField]
		private GameObject _back;
		[SerializeField]
		private GameObject _messageGroup;

		[SerializeField]
		private Image _exitBtnImage;

		[SerializeField]
		private Text _notifyText;
		[SerializeField]
		private GameObject _confirmBtsGroup;
		[SerializeField]
		private GameObject _cancelBtsGroup;
        [SerializeField]
        private Text _confirmText;
        [SerializeField]
        private Text _cancelText;
		[SerializeField]
		private Image _progressImage;
		[SerializeField]
		private float _progressRotationTime;
        [SerializeField]
        private Text _titleText;

        [Header("[PopUp Alpha Value]")]
        [SerializeField]
        private float _popUpAlphaValue;

		private Queue<MessageInfo> _messageQueue;
		private MessageInfo _currentMessage;

		private LTDescr _progressRotation;

		private bool _messageState;

        [Header("[UI Canvas]")]
        [SerializeField]
        private Canvas[] _canvas;

		[Header("[DependencyObjectList]")]
		[SerializeField]
		private GameObject[] _cameraDependencyObjectList;
		#endregion

		#region [Properties]
		/// <summary>
		/// False while a box is shown, still closing, or waiting in the queue.
		/// </summary>
		public bool IsEmpty { get { return _messageQueue.Count == 0 && !_messageState; } }
		#endregion

        #region [TestCode]
        private bool test;

        [Button]
        public void TestMessageBox()
        {
            MessageBoxUtility.MessageBoxConfirm(
                "확인창입니다 !!!  확인창 이라고!!!!", 
                () => {
                    Debug.Log("확인 클릭");
                },
                () =>
                {
                    Debug.Log("X 클릭");
                }
                ,BtnStringType.Confirm_Cancel);
        }

        [Button]
        public void TestMessageTimeWait()
        {
            MessageBoxUtility.MessageBoxConfirmTimeWait(
                "시간기다리다 꺼짐..", 
                () => {
                    Debug.Log("확인 클릭");
                },
                5
                ,BtnStringType.Confirm_Cancel);
        }

        [Button]
        public void Test213213()
        {
            MessageBoxUtility.MessageBoxConfirmCancel(
                "선택창 선택창 선택창 선택창 선택창 선택창 선택창 선택창", 
                () => {
                    Debug.Log("확인 클릭1");
                },
                ()=>
                {
                    Debug.Log("취소 클릭");
                },
                () =>
                {
                    Debug.Log("X 클릭");
                },
                BtnStringType.Yes_No);
        }

		[Button]
		public void TestWaitMessageBox()
		{
			test = false;

			MessageBoxUtility.MessageBoxWaiting(
				"대기 메세지..",
				() => {
					return test;
				});

			var test111 = false;
            MessageBoxUtility.MessageBoxWaiting(
                "대기 메세지..",
                () => {
                    return test111;
                });

			test111 = true;
		}

		[Button]
		public void TestWaitMessageBoxEnd()
		{
			test = true;
		}

		[Button]
		public void TestGuest()
		{
            var sound = SoundManagerEntryExtension.TakePlay(FXSound.Btn_Click, 1f, 1f, 0f, false);
            sound.Release();

			MessageBoxUtility.MessageBoxConfirmCancel(
				"게스트 게스트",
				null, //callback
				null,
				null,
				BtnStringType.Yes_No);
		}
        #endregion
        #region [IPopUp Interface]
        public Canvas[] canvas
		{
			get { return _canvas; }
		}

		public GameObject[] cameraDependencyObjectList
		{
			get { return _cameraDependencyObjectList; }
		}

		public void AddPopUpIInterface()
		{
			var curScene = GameManager.SceneCtr.GetScene<SceneBase>();
			curScene.AddPopUp(this);
		}

		public void RemovePopUpIInterface()
		{
			var curScene = GameManager.SceneCtr.GetScene<SceneBase>();
			curScene.RemovePopUp(this);
		}

		/// <summary>
		/// Back input maps to the exit path for confirm boxes and to the cancel path for
		/// confirm-cancel boxes; time-wait and waiting boxes ignore it.
		/// </summary>
		public void ClosePopUp(bool isUnconditional = false)
		{
			//Back 클릭 와 동일
			if (_currentMessage != null)
			{
				switch (_currentMessage.Type)
				{
					case MessageBoxType.Type_Confirm:
						ClickExitBtn();
						break;
					case MessageBoxType.Type_ConfirmCancel:
						ClickCancelBtn();
						break;
				}
			}
		}
		#endregion

        #region [int]
        int _origineConfirmTextSize;
        #endregion

        #region [MonoBehaviour]
        protected override void Awake()
		{
			base.Awake();
			// Only the instance registered as Instance builds its queue and loads the button
			// labels.
			if (Instance != this)
			{
				return;
			}

			_messageQueue = new Queue<MessageInfo>();

			// The labels are read here, again once CSV data has loaded in LoadResourceInfo, and on
			// each RefreshTitleText, so they follow the current language.
			_confirmstring = LanguageUtility.GetDescription("CONFIRM");
			_cancelstring = LanguageUtility.GetDescription("CANCEL");
			_yesstring = LanguageUtility.GetDescription("YES");
			_nostring = LanguageUtility.GetDescription("NO");
			_bg = _back.GetComponent<Image>();
	
            _back.SetActive(false);
            _messageGroup.SetActive(false);

        }

		private string _confirmstring;
		private string _cancelstring;
		private string _yesstring;
		private string _nostring;

		string _conflictstring1;
		string _conflictstring2;

		void Start()
		{
			StartCoroutine(LoadResourceInfo());
			RefreshTitleText(OptionDataManager.Instance.LanguageType);
		}

		void OnDestroy()
		{
			// Stops the endlessly repeating spinner tween so it does not outlive the object.
			InitializeTween();
		}

		IEnumerator LoadResourceInfo()
		{
			// Polls once per frame until CSV data is ready, then rereads the labels.
			while (!CSVDataManager.Instance.LoadedDone)
			{
				yield return null;
			}
			_confirmstring = LanguageUtility.GetDescription("CONFIRM");
			_cancelstring = LanguageUtility.GetDescription("CANCEL");
			_yesstring = LanguageUtility.GetDescription("YES");
			_nostring = LanguageUtility.GetDescription("NO");
		}
		#endregion

		#region [Mehotd]
		public void ClickExitBtn()
		{
			// The callback runs before the box starts closing; the next message appears only after
			// the close tween finishes.
			if (_currentMessage != null && _currentMessage.Exit.IsValid())
			{
				_currentMessage.Exit();
			}
			EndMessageBox();
		}

		public void ClickConfirmBtn()
		{
			if (_currentMessage != null && _currentMessage.Confirm.IsValid())
			{
				_currentMessage.Confirm();
			}
			EndMessageBox();
		}

		public void ClickCancelBtn()
		{
			if (_currentMessage != null && _currentMessage.Cancel.IsValid())
			{
				_currentMessage.Cancel();
			}
			EndMessageBox();
		}

        public void RefreshTitleText(LanguageType type)
        {
            _titleText.text = LanguageUtility.GetDescription("MAIN_NOTICE_TITLE");
            _confirmstring = LanguageUtility.GetDescription("CONFIRM");
            _cancelstring = LanguageUtility.GetDescription("CANCEL");
            _yesstring = LanguageUtility.GetDescription("YES");
            _nostring = LanguageUtility.GetDescription("NO");
        }

		/// <summary>
		/// waitEnd is used only by Type_Waiting and waitTime only by Type_Confirm_TimeWait; all
		/// parameters are stored whatever the type.
		/// </summary>
		public void MessageBoxPop(MessageBoxType type, string msg, Action confirm = null, Action cancel = null, Action exit = null, Func<bool> waitEnd = null, BtnStringType btnstringType = BtnStringType.Confirm_Cancel, int waitTime = 0)
		{
			_messageQueue.Enqueue(new MessageInfo{
				Type = type,
				Msg = msg,
				Confirm = confirm,
				Cancel = cancel,
				Exit = exit,
				WaitEnd = waitEnd,
				BtnstringType = btnstringType,
				WaitTime = waitTime,
			});
			// While a box is showing or closing, the new message just waits in the queue.
			if (!_messageState)
			{
				StartMessageBox();
			}
		}

		/// <summary>
		/// Drops queued messages and hides the box without calling any callbacks; the current
		/// message object is kept, but its wait or countdown stops and back input no longer
		/// reaches it.
		/// </summary>
		public void Clear()
		{
			_messageQueue.Clear();
			// Clearing the flag lets the next MessageBoxPop show at once instead of waiting for a
			// close callback.
			_messageState = false;
			if (waitTimeTextCoroutine != null)
			{
				StopCoroutine(waitTimeTextCoroutine);
				waitTimeTextCoroutine = null;
			}
			if (waitEndCoroutine != null)
			{
				StopCoroutine(waitEndCoroutine);
				waitEndCoroutine = null;
			}
			if (_messageGroup != null)
			{
				RemovePopUpIInterface();
				_messageGroup.SetActive(false);
				_back.SetActive(false);
			}
		}

		private Image _bg;

		private void StartMessageBox()
		{
			if (_messageQueue.Count <= 0)
			{
				return;
			}

			// The dequeued message becomes the target of every button, back and timer handler
			// until the next dequeue.
			_currentMessage = _messageQueue.Dequeue();

			if (_currentMessage != null)
			{
				AddPopUpIInterface();
				InitializeUI();

				SetUI(_currentMessage.Type, _currentMessage.BtnstringType);
				_notifyText.text = _currentMessage.Msg;

				// A countdown left from an earlier message is stopped so that it cannot overwrite
				// this text or confirm this box.
				if (waitTimeTextCoroutine != null)
				{
					StopCoroutine(waitTimeTextCoroutine);
					waitTimeTextCoroutine = null;
				}

				if (_currentMessage.Type == MessageBoxType.Type_Confirm_TimeWait)
				{
					waitTimeTextCoroutine = StartCoroutine(WaitTimeText(_currentMessage.Msg, _currentMessage.WaitTime));
				}

				if (_currentMessage.Type == MessageBoxType.Type_Waiting)
				{
					waitEndCoroutine = StartCoroutine(CheckWaitEnd(_currentMessage.WaitEnd));
				}

				_messageState = true;
			}
		}

        private void EndMessageBox()
		{
			// Unregistering first means back input stops reaching the box while it fades out.
			RemovePopUpIInterface();

			if (waitTimeTextCoroutine != null)
			{
				StopCoroutine(waitTimeTextCoroutine);
				waitTimeTextCoroutine = null;
			}

			TweenAnimationUtility.ClosePopUpTween(_messageGroup, _bg, _popUpAlphaValue, () => 
            {
				// _messageState stays true during the close tween and is cleared only when nothing
				// is queued. If messages are queued, StartMessageBox shows the next one straight
				// away.
				if (_messageQueue.Count == 0)
				{
					_messageState = false;
				}
				StartMessageBox();
			});
		}

		private void InitializeUI()
		{
			// Every element is hidden first; SetUI then turns on only what the message type needs.
			_exitBtnImage.enabled = false;
			_confirmBtsGroup.SetActive(false);
			_cancelBtsGroup.SetActive(false);
			_progressImage.enabled = false;

			// The open tween runs only when the background is hidden; the close tween hides it, so
			// each message opens anew.
			if (!_back.activeSelf)
			{
				TweenAnimationUtility.OpenPopUpTween(_messageGroup, _bg, _popUpAlphaValue);
			}

			// Cancels the spinner from an earlier waiting message before SetUI may start a new
			// one.
			InitializeTween();
		}

		private void InitializeTween()
		{
			if (_progressRotation != null)
			{
				_progressRotation.cancel();
				_progressRotation = null;
			}
		}

		private void SetUI(MessageBoxType type, BtnStringType btnstringType)
		{
			switch (type)
			{
				case MessageBoxType.Type_Confirm:
					_exitBtnImage.enabled = true;
					_confirmBtsGroup.SetActive(true);
					break;
				case MessageBoxType.Type_ConfirmCancel:
					_exitBtnImage.enabled = true;
					_confirmBtsGroup.SetActive(true);
					_cancelBtsGroup.SetActive(true);
					break;
				//1st 빈곳 2nd 채우질 않아 따로 작성함
				case MessageBoxType.Type_Confirm_TimeWait:
					// Only the confirm button is shown, with no exit button; the countdown
					// coroutine presses it when time runs out.
					_confirmBtsGroup.SetActive(true);
					break;
				case MessageBoxType.Type_Waiting:
					// Waiting boxes show only a spinner that turns 360 degrees every
					// _progressRotationTime seconds and repeats endlessly. They close only through
					// the wait condition or Clear.
					_progressImage.enabled = true;
					_progressRotation = LeanTween.rotateAroundLocal(_progressImage.gameObject, Vector3.back, 360.0f, _progressRotationTime).setRepeat(-1);
					break;
			}

			// Both button labels come from the most recently loaded strings, even when the cancel
			// group is hidden.
			switch (btnstringType)
			{
				case BtnStringType.Confirm_Cancel:
					_confirmText.text = _confirmstring;
					_cancelText.text = _cancelstring;
					break;
				case BtnStringType.Yes_No:
					_confirmText.text = _yesstring;
					_cancelText.text = _nostring;
					break;
			}
		}

		IEnumerator CheckWaitEnd(Func<bool> waitEnd)
		{
			// Checks the condition once per second. A missing delegate ends the wait at once, and
			// a condition that is already true closes the box on the first check.
			while (waitEnd.IsValid() && !waitEnd())
			{
				yield return WaitSecond.Get(1.0f);
			}

			EndMessageBox();
		}

		Coroutine waitTimeTextCoroutine;
		Coroutine waitEndCoroutine;

		IEnumerator WaitTimeText(string msg, int waitTime)
		{
            yield return null; //Notify Text 처리되고 있어 한프레임 늦게 대입함

			// Shows the count from waitTime down to 1, one step per second, then shows 0 and
			// presses confirm. For example, waitTime 5 takes about five seconds, and waitTime 0
			// confirms one frame after opening.
			for (int i = waitTime; i > 0; i--)
			{
                // The text is rebuilt from the current message each time, so the count suffix
                // replaces the old one rather than piling up.
                _notifyText.text = _currentMessage.Msg + string.Format(LanguageUtility.GetDescription("RETURN_TO_TITLE_SEC_COUNT"), i);
				yield return WaitSecond.Get(1.0f);
			}

            _notifyText.text = _currentMessage.Msg + string.Format(LanguageUtility.GetDescription("RETURN_TO_TITLE_SEC_COUNT"), 0);
			ClickConfirmBtn();
		}
		#endregion
	}
}
