/*
 * Shows a blocking overlay with a sprite animation while one or more conditions are pending. Each
 * Lock call raises a reference count, shows the overlay and raises OnLock on the first lock, and
 * starts a CheckCondition coroutine. That coroutine polls delegates or steps an enumerator until
 * it is done or fails. Each finished coroutine lowers the count, and reaching zero calls Unlock.
 * Unlock, which a timeout also reaches, stops every coroutine and zeroes the count, so it releases
 * all pending locks together.
 */
using AS;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingBlockUI : DontDestroyOnLoadObject<LoadingBlockUI>
{
    [Serializable]
    public struct ConditionData
    {
        public GameObject callObject;
        /// <summary>
        /// Every delegate must return true in the same check for the condition to count as done.
        /// </summary>
        public Func<bool>[] conditionFuncs;
        /// <summary>
        /// Stepped by CheckCondition itself; when set, it takes precedence over the delegates.
        /// </summary>
        public IEnumerator conditionEnumerator;

        public ConditionData(GameObject callObject, Func<bool>[] conditionFuncs, IEnumerator conditionEnumerator)
        {
            this.callObject = callObject;
            this.conditionFuncs = conditionFuncs;
            this.conditionEnumerator = conditionEnumerator;
        }
    }

    private bool _isLock;
    public Action OnLock;
    public Action OnUnlock;

    Coroutine corTimeOut;

    public GameObject objLock;

    public bool IsLock
    {
        get
        {
            return _isLock;
        }
    }

    /// <summary>
    /// Number of CheckCondition coroutines still pending; Unlock resets it to zero.
    /// </summary>
    [SerializeField]
    private int refCount;

    [Header("[Loading Ani]")]
    [SerializeField]
    private Image _loadingImage;
    [SerializeField]
    private Sprite[] _loadingSprite;
    private LTDescr _loadingTween;
    [SerializeField]
    private float _loadingAniValue = 0.1f;

    void Start()
    {
        objLock.SetActive(false);
    }

    /// <summary>
    /// Lock the specific GameObject
    /// Condition is a list of delegate functions
    /// </summary>
    /// <param name="callObj"></param>
    /// <param name="condition"></param>
    public void Lock(GameObject callObj, params Func<bool>[] condition)
    {
        if (callObj == null || condition == null)
        {
            return;
        }

        // An empty delegate list counts as done on the first check, so the lock is taken and
        // released within this call.
        _Lock(callObj, null, condition);
    }

    /// <summary>
    /// Lock the specific GameObject with timeout
    /// Condition is a list of delegate functions
    /// </summary>
    /// <param name="callObj"></param>
    /// <param name="timeOut"></param>
    /// <param name="condition"></param>
    public void Lock(GameObject callObj, float timeOut, params Func<bool>[] condition)
    {
        if (callObj == null || condition == null)
        {
            return;
        }

        // Only the first timeout in a lock period is used; later ones are ignored until Unlock
        // clears corTimeOut.
        SetTimeOut(timeOut);
        _Lock(callObj, null, condition);
    }

    /// <summary>
    /// Lock the specific GameObject
    /// Condition is a IEnumerator
    /// </summary>
    /// <param name="callObj"></param>
    /// <param name="condition"></param>
    public void Lock(GameObject callObj, IEnumerator condition)
    {
        if (callObj == null || condition == null)
        {
            return;
        }

        _Lock(callObj, condition, null);
    }

    /// <summary>
    /// Lock the specific GameObject with timeout
    /// Condition is a IEnumerator
    /// </summary>
    /// <param name="callObj"></param>
    /// <param name="timeOut"></param>
    /// <param name="condition"></param>
    public void Lock(GameObject callObj, float timeOut, IEnumerator condition)
    {
        if (callObj == null || condition == null)
        {
            return;
        }

        SetTimeOut(timeOut);
        _Lock(callObj, condition, new Func<bool>[0]);
    }

    private void _Lock(GameObject callObj, IEnumerator conditionEnumerator, params Func<bool>[] conditionFuncs)
    {
        //Loading Ani
        LeanTween.Clear(ref _loadingTween);
        // Each lock call restarts the loading sprite animation, stepping frames every
        // _loadingAniValue seconds.
        _loadingTween = LeanTween.play(_loadingImage.rectTransform, _loadingSprite, _loadingAniValue).setLoopType(LeanTweenType.clamp);

        //Lock
        IncrementReferenceCount();
        _LockOnce();
        var data = new ConditionData(callObj, conditionFuncs, conditionEnumerator);
        StartCoroutine(CheckCondition(data));
    }

    /// <summary>
    /// Only the change from unlocked to locked raises OnLock and shows the overlay; nested locks
    /// just add to the count.
    /// </summary>
    private void _LockOnce()
    {
        if (_isLock)
        {
            return;
        }

        _isLock = true;

        if (OnLock != null)
        {
            OnLock.Invoke();
        }

        if (objLock != null)
        {
            objLock.SetActive(true);
        }
    }

    public void Unlock()
    {
        // Also cancels the pending condition checks and the timeout, so all other locks are
        // released at once without their conditions finishing.
        StopAllCoroutines();

        if (_isLock)
        {
            _isLock = false;

            if (OnUnlock != null)
            {
                OnUnlock.Invoke();
            }
        }

        corTimeOut = null;
        refCount = 0;

        //Loading Ani
        if (objLock != null)
        {
            // The animation is stopped only when an overlay object is assigned.
            LeanTween.Clear(ref _loadingTween);
            objLock.SetActive(false);
        }
    }

    private void IncrementReferenceCount()
    {
        refCount++;
    }

    private void DecrementReferenceCount()
    {
        refCount--;
        // Clamped at zero so that extra decrements after an Unlock cannot push the count negative.
        if (refCount <= 0)
        {
            refCount = 0;
            Unlock();
        }
    }

    void SetTimeOut(float timeOut)
    {
        // Zero or a negative value means no timeout.
        if (timeOut <= 0.0f)
        {
            return;
        }

        if (corTimeOut == null)
        {
            corTimeOut = StartCoroutine(CheckTimeOut(timeOut));
        }
    }

    IEnumerator CheckTimeOut(float timeout)
    {
        yield return new WaitForSeconds(timeout);
        Unlock();
    }

    IEnumerator CheckCondition(ConditionData data)
    {
        while (true)
        {
            bool isDone = true;
            System.Object nextYieldStatement = null;

            try
            {
                ///////////////////////////////////////////
                // Condition Begin
                ///////////////////////////////////////////
                if (data.callObject != null)
                {
                    //Condition is Enumerator
                    if (data.conditionEnumerator != null)
                    {
                        // MoveNext returning false means the enumerator has finished.
                        isDone = !data.conditionEnumerator.MoveNext();

                        // Yielding the enumerator's Current lets Unity apply its waits, such as
                        // WaitForSeconds, between steps.
                        nextYieldStatement = data.conditionEnumerator.Current;
                    }
                    else if (data.conditionFuncs != null)
                    {
                        for (int i = 0; i < data.conditionFuncs.Length; i++)
                        {
                            // Stops at the first delegate that returns false, and checks again on
                            // the next pass.
                            isDone = data.conditionFuncs[i]();
                            if (!isDone)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A destroyed or missing calling object ends the check the same way as any
                    // exception.
                    throw new Exception("gameObject is nullptr.");
                }
            }
            catch (Exception)
            {
                isDone = false;
                nextYieldStatement = null;

                // Leaving the loop still reaches the decrement, so a failed or abandoned condition
                // releases its share of the lock.
                break;
            }

            if (isDone)
            {
                break;
            }

            // Null, which is always the case for delegates, waits one frame before the next check.
            yield return nextYieldStatement;
        }

        DecrementReferenceCount();
    }
}
