/*
 * Shows short floating notices one at a time. SetInstanceMessage queues a text and a position, and
 * when nothing is showing StartInstanceMessage dequeues one, sets the text and position, and
 * starts the animation coroutine. That coroutine grows the group's Y scale while fading the listed
 * graphics in, holds, shrinks and fades them out, then hides the group. It then clears _isMessage
 * and calls StartInstanceMessage again, so the queue drains in order. _isMessage is the only guard
 * against two animations running at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
	public class InstanceMessage : DontDestroyOnLoadObject<InstanceMessage>
	{
		#region [Params]
        public class InstanceMessageInfo
        {
            public string Message;
            public Vector3 Pos;
        }

		[Header("[UI Group(Active, Scale)]")]
		[SerializeField]
		private GameObject _uiGroup;

		[Header("[Alpha Object]")]
		[SerializeField]
		private Graphic[] _alphaObjectList;

		[Header("[Message Text]")]
		[SerializeField]
		private Text _messageText;

		[Header("[Animation Time]")]
		[SerializeField]
		private float _appearTime;
		[SerializeField]
		private float _waitTime;
		[SerializeField]
		private float _disAppearTime;

        [SerializeField]
        private LeanTweenType _appearTweenType = LeanTweenType.linear;
        [SerializeField]
        private LeanTweenType _disAppearTweenType = LeanTweenType.linear;

		private Queue<InstanceMessageInfo> _instanceMessageQueue = new Queue<InstanceMessageInfo>();

		/// <summary>
		/// True from dequeue until the disappear wait ends, so callers that enqueue during that
		/// time only add to the queue.
		/// </summary>
		private bool _isMessage;
		#endregion

		#region [MonoBehaviour]
		private void Start()
		{
			// A notice posted before Start is already showing.
			if (!_isMessage)
			{
				_uiGroup.SetActive(false);
			}
		}
		#endregion

		#region [Method]
		private void StartInstanceMessage()
		{
			if (_instanceMessageQueue.Count <= 0)
			{
				return;
			}

            _isMessage = true;

            var info = _instanceMessageQueue.Dequeue();
            // Turns the two-character sequence backslash-n in stored text into a real line break.
            _messageText.text = info.Message.Replace("\\n", "\n");
            _uiGroup.transform.position = info.Pos;

			StartCoroutine(InstanceMessageAnimation());
		}

		private IEnumerator InstanceMessageAnimation()
		{
			//Init
			_uiGroup.transform.localScale = Vector3.zero;
			for (int i = 0; i < _alphaObjectList.Length; i++)
			{
				_alphaObjectList[i].color = _alphaObjectList[i].color.SetAlpha(0.0f);
			}

			_uiGroup.SetActive(true);

			//Appear
			LeanTween.value(gameObject, (float value) =>
			{
				_uiGroup.transform.localScale = Vector3.one.SetY(value);

				for (int i = 0; i < _alphaObjectList.Length; i++)
				{
					_alphaObjectList[i].color = _alphaObjectList[i].color.SetAlpha(value);
				}
			}, 0.0f, 1.0f, _appearTime).setEase(_appearTweenType);

			// The appear tween runs during this wait, so the text stays fully shown for _waitTime.
			// For example, 0.2 appear, 2 wait and 0.3 disappear give about 2.5 s per notice.
			yield return WaitSecond.Get(_appearTime + _waitTime);

			//Disappear
			LeanTween.value(gameObject, (float value) =>
			{
				_uiGroup.transform.localScale = Vector3.one.SetY(value);

				for (int i = 0; i < _alphaObjectList.Length; i++)
				{
					_alphaObjectList[i].color = _alphaObjectList[i].color.SetAlpha(value);
				}
			}, 1.0f, 0.0f, _disAppearTime).setEase(_disAppearTweenType);

			yield return WaitSecond.Get(_disAppearTime);

			_uiGroup.SetActive(false);

			// Cleared before the call so that an empty queue leaves the component idle, and the
			// next SetInstanceMessage starts at once.
			_isMessage = false;
			StartInstanceMessage();
		}

		public void SetInstanceMessage(string msg, Vector3 pos = default(Vector3))
		{
            _instanceMessageQueue.Enqueue(new InstanceMessageInfo { Message = msg, Pos = pos });

			if (!_isMessage)
			{
				StartInstanceMessage();
			}
		}
		#endregion
	}
}
