/*
 * The enumerator does nothing until passed to StartCoroutine; a null action only waits.
 */
using System;
using System.Collections;
using UnityEngine;

namespace AS
{
    public static class EnumeratorUtility
    {
        // Waits delay scaled seconds, then runs action.
        public static IEnumerator WaitForSecond(Action action, float delay)
        {
            yield return new WaitForSeconds(delay);

            if (action != null)
            {
                action();
            }
        }
    }
}
