/*
 * Editor preset for a color tween from white to mid gray, both fully opaque.
 */
using UnityEngine;
[AddComponentMenu("Tween/Tween Color")]
public class TweenColor : _base_tween
{
	protected override void Reset()
	{
		Debug.Log("Reset");
		base.Reset();
		session.type = TweenSession.TweenType.Color;
		session.fromColor = new Color(1f, 1f, 1f, 1f);
		session.toColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	}
}
