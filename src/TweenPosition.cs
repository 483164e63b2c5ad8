/*
 * Editor preset for a world-space move from the origin to (1, 1, 1).
 */
using UnityEngine;

[AddComponentMenu("Tween/Tween Position")]
public class TweenPosition:_base_tween
{
	protected override void Reset()
	{
		base.Reset();
		session.type = TweenSession.TweenType.Move;
		session.from = Vector3.zero;
		session.to = Vector3.one;
	}
}
