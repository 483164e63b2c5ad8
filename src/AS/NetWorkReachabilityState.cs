/*
 * Reads Application.internetReachability on each Update and invokes StateChangeCallback only when
 * the value differs from the last one read. As a ManagerUpdate, its Update runs each frame once it
 * is registered through GameManager.AddManagerInterface.
 */
using UnityEngine;

namespace AS
{
    // ==================================
    // 네트워크 상태를 관리하는 스크립트
    // ==================================
    public class NetworkReachabilityState : BaseManager, ManagerUpdate
    {
        // 네트워크 체크 상태 저장 변수
        private NetworkReachability _netWorkStatus;
        public NetworkReachability State
        {
            get
            {
                return _netWorkStatus;
            }
        }

        // 온라인 체크
        public bool IsOnLine
        {
            get
            {
                return _netWorkStatus != NetworkReachability.NotReachable;
            }
        }


        public System.Action<NetworkReachability> StateChangeCallback = null;

        /// <summary>
        /// Starting from NotReachable means the first Update on a connected device counts as a
        /// change and fires the callback.
        /// </summary>
        public void Initialize()
        {
            _netWorkStatus = NetworkReachability.NotReachable;
        }

        public void Update()
        {
            NetworkReachability reachability = _netWorkStatus;

            _netWorkStatus = Application.internetReachability;

            // The callback receives the new value; changes that happen while it is unset are not
            // replayed later.
            if (reachability != _netWorkStatus && StateChangeCallback != null)
            {
                StateChangeCallback(_netWorkStatus);
            }
        }
    }
}
