/*
 * A static front over the persistent LoadingBlockUI singleton. Each Loading overload forwards the
 * caller object, a timeout and either condition delegates or a coroutine to Lock, using 30 seconds
 * when no timeout is given. CloseLoading calls Unlock, and IsLoading reads IsLock.
 */
using System;
using System.Collections;
using UnityEngine;

namespace AS
{
    public static class LoadingBlockUtility
    {
        /// <summary>
        /// 기본 로딩 타임아웃 시간.
        /// </summary>
        private const float loadingTimeout = 30.0f;

        /// <summary>
        /// 간편 로딩 .
        /// </summary>
        public static void Loading(GameObject callObj, params Func<bool>[] conditions)
        {
            // Unlike IsLoading, the Loading overloads and CloseLoading use Instance without first
            // testing it.
            DontDestroyOnLoadObject<LoadingBlockUI>.Instance
                .Lock(callObj, loadingTimeout, conditions);
        }

        /// <summary>
        /// 간편 로딩.
        /// </summary>
        public static void Loading(GameObject callObj, float timeOut, params Func<bool>[] conditions)
        {
            DontDestroyOnLoadObject<LoadingBlockUI>.Instance
                .Lock(callObj, timeOut, conditions);
        }

        /// <summary>
        /// 간편 로딩 .
        /// </summary>
        public static void Loading(GameObject callObj, IEnumerator conditions)
        {
            DontDestroyOnLoadObject<LoadingBlockUI>.Instance
                .Lock(callObj, loadingTimeout, conditions);
        }

        /// <summary>
        /// 간편 로딩.
        /// </summary>
        public static void Loading(GameObject callObj, float timeOut, IEnumerator conditions)
        {
            DontDestroyOnLoadObject<LoadingBlockUI>.Instance
                .Lock(callObj, timeOut, conditions);
        }

        /// <summary>
        /// 로딩창 종료.
        /// </summary>
        public static void CloseLoading()
        {
            DontDestroyOnLoadObject<LoadingBlockUI>.Instance.Unlock();
        }

        /// <summary>
        /// 현재 로딩 중인지 체크.
        /// </summary>
        public static bool IsLoading()
        {
            // When Instance is false under Unity's object test (null or destroyed), IsLoading
            // reports false instead of reading IsLock.
            if (DontDestroyOnLoadObject<LoadingBlockUI>.Instance)
            {
                return DontDestroyOnLoadObject<LoadingBlockUI>.Instance.IsLock;
            }
            return false;
        }
    }
}
