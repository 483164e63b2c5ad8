/*
 * Editor preset turning world Euler angles from zero to 180 degrees around Y.
 */
using UnityEngine;
[AddComponentMenu("Tween/Tween Rotation")]
public class TweenRotation:_base_tween
{
	protected override void Reset()
	{
		base.Reset();
		session.type = TweenSession.TweenType.Rotate;
		session.from = Vector3.zero;
		session.to = new Vector3(0f, 180f, 0f);
	}
}
