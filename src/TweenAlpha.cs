/*
 * Editor preset that fades a session's alpha from fully opaque to fully transparent.
 */
using UnityEngine;

[AddComponentMenu("Tween/Tween Alpha")]
public class TweenAlpha : _base_tween
{
	protected override void Reset()
	{
		base.Reset();
		session.type = TweenSession.TweenType.ColorAlpha;
		session.fromColor = new Color(0f, 0f, 0f, 1f);
		session.toColor = new Color(0f, 0f, 0f, 0f);
	}
}
