/*
 * Component wrapper for one TweenerSession: Awake binds the session to this GameObject, and every
 * enable replays it while playOnAwake is set.
 */
using UnityEngine;

public class _base_tween : MonoBehaviour
{
    public bool playOnAwake = true;
    [SerializeField]
    public TweenerSession session = new TweenerSession();
	
	private void Awake()
	{
        session.Init(gameObject);
	}

	private void OnEnable()
	{
		if (playOnAwake)
		{
			Play();
		}
	}

    public void Play()
    {
        session.Play();
    }

    public void Stop()
    {
        session.Stop();
    }

    /// <summary>
    /// Subclasses call this first, then set the type and endpoints on the fresh session.
    /// </summary>
    protected virtual void Reset()
    {
		session = new TweenerSession();
		session.Init(gameObject);
        session.easing = LeanTweenType.easeInOutSine;
        
        playOnAwake = true;
    }
}
