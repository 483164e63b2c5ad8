/*
 * Shows an integer in a UI Text. When the value changes, it counts from the last shown value to
 * the new one over _animationTime while pulsing the text's scale along _sclaeCurve. SetCount
 * starts a LeanTween value tween, and each update writes an interpolated count through
 * SetCountText. Completion, or a SetCount that cancels the tween, runs UpdateEnd, which writes the
 * final value, makes it the new starting point and restores the original scale.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
	/// <summary>
	/// Count(int) 타입 Text Component를 애니메이션 효과와 함께 Count를 입력할 수 있게해주는 Component
	/// Count 증가시 커졌다가 다시 작아지는 Animaiton
	/// 콤마 ,,,
	/// Count값 증가처럼 보이게 애니메이션 되는 값 변경 여부
	/// 변경 시간은 Curve에 0~1로 값을 조정하면 됨.
	/// </summary>
	public class TextCountAnimation : CommonBehaviour
	{
		public                Text                               	  _animationText;
		public                int                            _currentValue { get; private set; }
		private               LTDescr                             _updateTween;
		private               int                                 _prevValue;
		private               Vector3                             _scale;
		private               Vector3                             _orgScale;

		[Header("[Animation Curve]")] public AnimationCurve _sclaeCurve;
		                               public AnimationCurve _valueChangeCurve;

		[Header("[Animation Duration Time, Scale Rate]")]
		public float _animationTime = 0.5f;

		public float _scaleRate          = 1.2f;
		public bool  _valueChangeAnimation = true;

		[Header("[0 일 때도 보이는지]")]
		public bool viewZero = false;

		[Header("[콤마 사용 여부]")]
		public bool _useComma = false;

		[Header("[+마크 사용여부]")]
		public bool _usePlusMark = false;

		void Awake()
		{
			Initialize();
		}

		public void Initialize( )
		{
			// Every pulse adds to the scale captured here, and UpdateEnd returns to it. Calling
			// Initialize during a pulse would capture the enlarged scale.
			_orgScale	   	   = _animationText.transform.localScale;
			_currentValue 		  = 0;
			_prevValue 			  = 0;
			UpdateEnd();
		}

		/// <summary>
		/// Count Update
		/// </summary>
		/// <param name="count"></param>
		public void SetCount(int count)
		{
			if (!_animationText)
			{
				return;
			}
			// A new value arriving mid-animation first jumps to the previously requested value.
			// For example, going 0 to 100 and calling SetCount(150) while 40 is shown displays
			// 100, then counts from 100 to 150.
			if (_updateTween != null)
			{
				_updateTween.cancel();
				_updateTween = null;
				UpdateEnd( );
			}
			
			_currentValue 		 		   = count;
			int addValue 		 		   = _currentValue - _prevValue;
			if( _animationTime               > 0f &&
				_valueChangeAnimation        &&
				_currentValue               != _prevValue )
			{
				_updateTween = LeanTween.value(gameObject, (val) =>
				{
					float scaleAmount     = _sclaeCurve.Evaluate(val);
					int   targetCount     = _currentValue;
					if (_valueChangeAnimation)
					{
						// The cast truncates, so prev 10, target 20 and val 0.55 give 15.5, shown
						// as 15.
						targetCount = (int) (_prevValue + (addValue * val));
					}

					_animationText.transform.localScale   = _orgScale + _scale.SetXY(_scaleRate * scaleAmount);
					SetCountText(targetCount);
				}, 0f, 1f, _animationTime).setOnComplete(() =>
				{
					_updateTween = null;
					UpdateEnd( );
				});
			}
			else
			{
				UpdateEnd( );
			}
		}

		public void SetCountText(int count)
		{
			string targetString = string.Empty;
			// Zero becomes an empty string unless viewZero is set. "n0" adds the current culture's
			// group separators with no decimals, so 1234567 shows as 1,234,567 in an English
			// culture. The plus sign is added only to positive values.
			if (count == 0 && !viewZero)
			{
			}
			else
			{
				if (_useComma)
				{
					targetString = count.ToString("n0");
				}
				else
				{
					targetString = count.ToString();
				}

				if (_usePlusMark && count > 0)
				{
					targetString = "+" + targetString;
				}
			}
			_animationText.text =  targetString;
		}

		void UpdateEnd( )
		{
			SetCountText(_currentValue);
			_prevValue = _currentValue;
			_animationText.transform.localScale = _orgScale;
		}
	}
}
