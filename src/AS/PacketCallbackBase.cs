/*
 * Base component for objects that receive packet results. It registers itself with PacketManager,
 * which scans its attributes, at the points of the Unity lifecycle chosen by _state. Subclasses
 * override the virtual callbacks and ValidPacketRecvState.
 */
using AS.Define;
using UnityEngine;

namespace AS
{
    public class PacketCallbackBase : CommonBehaviour, IPacketCallbackBase
    {
        /// <summary>
        /// Custom registers at no lifecycle point, so the subclass must call AddPacketBaseCallback
        /// and RemovePacketBaseCallback itself; as the first member it is also the default.
        /// </summary>
        public enum RegistState
        {
            Custom,
            Awake_OnDestroy,
            OnEnable_OnDisable,
        }

        [SerializeField]
        [Header("[등록 시점]")]
        private RegistState _state;

        /// <summary> Recv를 받아도 되는 상태인가?(기본  TRUE) </summary>
        public virtual bool ValidPacketRecvState
        {
            // Override to return false to make BasePacket skip this object while it stays
            // registered.
            get { return true; }
        }

        public virtual void PacketResultCallback(ushort major, ushort minor, short result) { }
        public virtual void PacketErrorCallback(ushort major, ushort minor, string errorMsg) { }

        public virtual void AddPacketBaseCallback()
        {
            PacketManager.Instance.AddNetworkCallback(this);
        }

        public virtual void RemovePacketBaseCallback()
        {
            PacketManager.Instance.RemoveNetworkCallback(this);
        }

        /// <summary>
        /// Subclasses overriding these four methods must call the base version or the chosen
        /// registration does not happen.
        /// </summary>
        protected virtual void Awake()
        {
            if (_state != RegistState.Awake_OnDestroy)
            {
                return;
            }
            AddPacketBaseCallback();
        }

        protected virtual void OnDestroy()
        {
            if (_state != RegistState.Awake_OnDestroy)
            {
                return;
            }
            RemovePacketBaseCallback();
        }

        protected virtual void OnEnable()
        {
            if(_state != RegistState.OnEnable_OnDisable)
            {
                return;
            }
            AddPacketBaseCallback();
        }

        protected virtual void OnDisable()
        {
            if (_state != RegistState.OnEnable_OnDisable)
            {
                return;
            }

            RemovePacketBaseCallback();
        }
    }
}
