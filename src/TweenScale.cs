/*
 * Editor preset scaling the target from (1, 1, 1) to (2, 2, 2).
 */
using UnityEngine;

[AddComponentMenu("Tween/Tween Scale")]
public class TweenScale:_base_tween
{
	protected override void Reset()
	{
		base.Reset();
		session.type = TweenSession.TweenType.Scale;
		session.from = Vector3.one;
		session.to = Vector3.one * 2f;
	}
}
