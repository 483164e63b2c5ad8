/*
 * Runs LeanTween-based UI animations: scaling a popup group in or out with an optional fading
 * background, and ticking a clock hand with a short wobble after each step. Every tween calls
 * setIgnoreTimeScale(true), so it keeps running while Time.timeScale is 0. The open and close
 * methods share POP_MAX_ALPHA_VALUE as the background's peak alpha whenever the caller passes
 * alpha 0. Completion work, such as deactivating objects or invoking the caller's callback, runs
 * only from the tween's OnComplete handler.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace AS
{
	public class TweenAnimationUtility
	{
		// ポップアップが表示されるまでの時間
        public const float OPEN_POP_DURATION_TIME = 0.15f;

		// ポップアップが非表示になるまでの時間
        public const float CLOSE_POP_DURATION_TIME = 0.15f;

		// ポップアップ表示時の背景の透明度
        public const float POP_MAX_ALPHA_VALUE = 0.6f;

		// 時計の秒針の待機時間
        public const float SECOND_HAN_ROTATE_TIME = 0.2f;

		// 時計の秒針が鳴る角度
		public const float SECOND_HAN_ROTATE_ANGLE = 45f;

		// 時計の秒針のプルプルの時間
		public const float SECOND_HAN_ROTATE_PINGPONG_DURATION_TIME = 0.05f;

		// 時計の秒針のプルプルの大きさ
		public const float SECOND_HAN_ROTATE_PINGPONG_ANGLE = 5f;

		// 時計の秒針のプルプルの回数
		public const int PINGPONG_LOOP_COUNT = 5;


		/// <summary>
		/// アイテム取得した時などで、ポップアップを表示させる
		/// </summary>
		/// <param name="uiGroup">Ui group.</param>
		/// <param name="bg">Bg.</param>
		/// <param name="alpha">Alpha.</param>
		/// <param name="doneCallback">Done callback.</param>
        public static void OpenPopUpTween(GameObject uiGroup, Image bg = null, float alpha = 0, Action doneCallback = null, float durationTime = OPEN_POP_DURATION_TIME, LeanTweenType easeType = LeanTweenType.linear)
		{
			// A null group makes the call a no-op, so doneCallback is never invoked in that case.
			if(uiGroup == null)
			{
				return;
			}

			// The background's RGB is captured before its alpha is zeroed, so the tween can later
			// rebuild the colour with only the alpha changing; white is used only when no
			// background is given.
			Color currentColor = Color.white;

			if(bg)
			{
				currentColor = bg.color;
				// The background is made transparent before it is activated, so it doesn't show at
				// its stored alpha for a frame.
				bg.color = bg.color.SetAlpha(0);
			}

			// Scale is zeroed before SetActive so the first visible frame shows the group
			// collapsed, not at full size.
			uiGroup.transform.localScale = Vector3.zero;

            uiGroup.SetActive (true);

			if(bg)
			{
				bg.gameObject.SetActive(true);
			}

			// 透過値の指定がなければ予め用意しておいた値を反映
			float maxAlphaValue = (alpha == 0)? POP_MAX_ALPHA_VALUE:alpha;

			// One tween value from 0 to 1 drives both the scale and the background alpha. With
			// alpha left at 0 and value 0.5, the scale is 0.5 and the background alpha is 0.5 ×
			// 0.6 = 0.3.
			LeanTween.value (uiGroup, (value) => {
				if(bg)
				{
					bg.color = currentColor.SetAlpha(value * maxAlphaValue);
				}
				uiGroup.transform.localScale = Vector3.one * value;
			}, 0, 1, durationTime).setEase (easeType).setOnComplete (() => {
				if (doneCallback != null) {
					doneCallback ();
				}
			}).setIgnoreTimeScale(true);
		}

		/// <summary>
		/// ポップアップを非表示にさせる
		/// </summary>
		/// <param name="uiGroup">Ui group.</param>
		/// <param name="bg">Bg.</param>
		/// <param name="alpha">Alpha.</param>
		/// <param name="doneCallback">Done callback.</param>
		public static void ClosePopUpTween(GameObject uiGroup, Image bg = null, float alpha = 0, Action doneCallback = null, float durationTime = CLOSE_POP_DURATION_TIME, LeanTweenType easeType = LeanTweenType.linear)
		{
			if (uiGroup == null) 
			{
				return;
			}

			// The group is hidden at once, so only the background visibly fades during this tween.
			uiGroup.SetActive (false);

			Color currentColor = Color.white;

			if(bg)
			{
				currentColor = bg.color;
			}

			// 透過値の指定がなければ予め用意しておいた値を反映
			float maxAlphaValue = (alpha == 0)? POP_MAX_ALPHA_VALUE:alpha;

			// The value runs from 1 to 0, taking the background alpha from maxAlphaValue down to 0
			// while keeping the captured RGB.
			LeanTween.value (uiGroup, (value) => {
				if(bg)
				{
					bg.color = currentColor.SetAlpha(value * maxAlphaValue);
				}	
            }, 1, 0, durationTime).setEase (easeType).setOnComplete (() => {
				// Both objects are deactivated only after the fade completes, before the caller's
				// callback runs.
				uiGroup.SetActive (false);

				if(bg)
				{
					bg.gameObject.SetActive(false);
				}

				if (doneCallback != null) {
					doneCallback ();
				}
			}).setIgnoreTimeScale(true);
		}

		/// <summary>
		/// 時計の秒針を動かす
		/// </summary>
		/// <returns>The rotate tween.</returns>
		/// <param name="rotateObject">Rotate object.</param>
		public static LTDescr ClockRotateTween(GameObject rotateObject)
		{
			// The hand first turns 45° about the local back axis over 0.2 s. Its completion
			// handler then starts the wobble, and the returned descriptor refers only to this
			// first turn.
			return LeanTween.rotateAroundLocal(rotateObject, Vector3.back, SECOND_HAN_ROTATE_ANGLE, SECOND_HAN_ROTATE_TIME).setIgnoreTimeScale(true).setOnComplete(()=> {
				// The angle reached after the main turn is saved and restored when the 5°
				// ping-pong wobble (5 loops of 0.05 s) ends, so the wobble leaves no drift in the
				// hand's position.
				Vector3 currentAngle = rotateObject.transform.localEulerAngles;

				LeanTween.rotateAroundLocal(rotateObject, Vector3.back, SECOND_HAN_ROTATE_PINGPONG_ANGLE, SECOND_HAN_ROTATE_PINGPONG_DURATION_TIME).setLoopPingPong(PINGPONG_LOOP_COUNT).setIgnoreTimeScale(true).setOnComplete(()=> {
					rotateObject.transform.localEulerAngles = currentAngle;
				});
			});
		}
	}
}
