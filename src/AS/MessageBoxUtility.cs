/*
 * Shows message boxes of several kinds. Each request starts a coroutine that waits until the
 * shared MessageBox object exists, no fade or scene load is running and a general scene is active.
 * It then hands MessageBox the text, the callbacks, the button label type and the wait settings.
 * Clearing and title refresh act at once and are skipped while no MessageBox exists. MessageInfo
 * holds the same set of fields as one object.
 */
using UnityEngine;

using System.Collections;

namespace AS {
    public class MessageInfo
    {
        public MessageBoxType Type;
        public string Msg;
        public System.Action Confirm;
        public System.Action Cancel;
        public System.Action Exit;
        public System.Func<bool> WaitEnd;
        public BtnStringType BtnstringType;
        public int WaitTime;
    }

    public class MessageBoxUtility {
        public MessageBoxUtility() {

        }

        public static void MessageBoxConfirm(string msg, System.Action confirm =null, System.Action exit = null, BtnStringType btnstringType = BtnStringType.Confirm_Cancel) {
            CommonUtility.StartCoroutine(SetMessageBox(msg,MessageBoxType.Type_Confirm, confirm, null, exit, btnstringType));
        }

        public static void MessageBoxConfirmCancel(string msg, System.Action confirm = null, System.Action cancel = null, System.Action exit = null, BtnStringType btnstringType = BtnStringType.Confirm_Cancel) {
            CommonUtility.StartCoroutine(SetMessageBox(msg, MessageBoxType.Type_ConfirmCancel, confirm, cancel, exit, btnstringType));
        }

        /// <summary>
        /// The timed variant passes no cancel or exit callback and forwards waitTime, which
        /// defaults to 5, as the last argument.
        /// </summary>
        public static void MessageBoxConfirmTimeWait(string msg, System.Action confirm = null,int waitTime = 5, BtnStringType btnstringType = BtnStringType.Confirm_Cancel) {
            CommonUtility.StartCoroutine(SetMessageBox(msg, MessageBoxType.Type_Confirm_TimeWait, confirm, null, null, btnstringType, null, waitTime));
        }

        /// <summary>
        /// No button callbacks are given; waitEnd is handed over as the condition for the waiting
        /// box.
        /// </summary>
        public static void MessageBoxWaiting(string msg,System.Func<bool> waitEnd) {
            CommonUtility.StartCoroutine(SetMessageBox(msg, MessageBoxType.Type_Waiting, null, null, null, BtnStringType.Confirm_Cancel,waitEnd));
        }

        /// <summary>
        /// This runs at once rather than waiting. A box that is still queued in SetMessageBox is
        /// therefore not cleared and pops up later.
        /// </summary>
        public static void MessageBoxClear() {
            if(DontDestroyOnLoadObject<MessageBox>.Instance)
                DontDestroyOnLoadObject<MessageBox>.Instance.Clear();
        }

        public static void RefreshMessageBoxTitleText(LanguageType type)
        {
            if (DontDestroyOnLoadObject<MessageBox>.Instance)
                DontDestroyOnLoadObject<MessageBox>.Instance.RefreshTitleText(type);
        }

        /// <summary>
        /// Each call starts its own coroutine, so several requests made together wait independently
        /// and each calls MessageBoxPop once the conditions clear.
        /// </summary>
        private static IEnumerator SetMessageBox(string msg, MessageBoxType messageBoxType,
            System.Action confirm = null, System.Action cancel = null, System.Action exit = null,
            BtnStringType btnstringType = BtnStringType.Confirm_Cancel,
            System.Func<bool> waitEnd = null,int waitTime = 0) {

            // Checked once per frame. FadeInOut and SceneLoader count as idle when their instance
            // is null, but the MessageBox instance must exist and the scene controller must report
            // a general scene before the loop ends.
            while (DontDestroyOnLoadObject<MessageBox>.Instance == null || (FadeInOut.Instance != null && FadeInOut.Instance.IsFade) 
                || (SceneLoader.Instance != null && SceneLoader.Instance.IsSceneLoad) || GameManager.SceneCtr.IsGeneralScene() == false)
                yield return null;

            DontDestroyOnLoadObject<MessageBox>.Instance.MessageBoxPop(messageBoxType,msg,confirm,cancel,exit,waitEnd,btnstringType, waitTime);
        }
    }
}
