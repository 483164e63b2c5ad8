/*
 * Keeps one BasePacket per major and is the entry point for incoming packets: OnRecv finds the
 * packet by major and calls its MsgProc. Objects register through AddNetworkCallback, which reads
 * PacketCallbackAttribute on the object's class and public methods and adds them to the matching
 * BasePacket. Every added packet's OnPacketResult is forwarded to this class's own OnPacketResult,
 * so one subscription sees every result. Packets must be added with AddPacket before objects
 * register, since attributes naming an unknown major are skipped.
 */
using AS.Define;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace AS
{
    public class PacketManager : CommonBehaviour
    {
        #region Singleton
        private static PacketManager _instance;
        public static PacketManager Instance
        {
            get
            {
                // ReferenceEquals tests the plain reference rather than Unity's overloaded ==. The
                // new GameObject's component runs Awake during AddComponent, which sets _instance
                // first.
                if (object.ReferenceEquals(_instance, null))
                {
                    GameObject instanceObject = new GameObject();
                    instanceObject.name = "NetworkManager";
                    _instance = instanceObject.AddComponent<PacketManager>();
                }
                return _instance;
            }
        }
        #endregion

        /// <Summary>
        /// Major 키 값에 대한  패킷 Dictionary
        /// </Summary>
        private Dictionary<ushort, BasePacket> _packetList;

        /// <Summary>
        /// 모든 major/minor의 결과/에러  값이 Return 되는 CallBack
        /// 공통적으로 처리가 필요한 부분(Error 예외처리, json drive의 파싱문제 알림 등)
        /// </Summary>
        public event PacketResultOrErrorCallback OnPacketResult;

        private void Awake()
        {
            // A second PacketManager destroys its whole GameObject at once, so only the first
            // stays.
            if (_instance != null && object.ReferenceEquals(this, _instance) == false)
            {
                GameObject.DestroyImmediate(this.gameObject);
                return;
            }

            _instance = this;
            // DontDestroyOnLoad acts only on root objects, so the parent is cleared first.
            this.transform.parent = null;
            DontDestroyOnLoad(this);
            Initialize();
        }

        private void Initialize()
        {
            InitializePacketList();
        }

        private void InitializePacketList()
        {
            _packetList = new Dictionary<ushort, BasePacket>();

            foreach (var data in _packetList)
            {
                data.Value.OnPacketResult += OnBasePacketResult;
            }
        }

        /// <summary> Major 패킷 등록 </summary>
        public void AddPacket(BasePacket packet)
        {
            // A packet with the same Major replaces the earlier entry.
            _packetList[packet.Major] = packet;
            packet.OnPacketResult += OnBasePacketResult;
        }

        public void OnRecv(ushort major, ushort minor, object data, bool error = false)
        {
            // Data for a major with no registered packet is dropped.
            if (_packetList.ContainsKey(major) == false)
            {
                return;
            }

            //major에 해당하는 MsgProc으로 메시지 전송
            _packetList[major].MsgProc(minor, data, error);
        }

        /// <summary> 결과 값을 받은 패킷에 대한  공용부 처리 </summary>
        private void OnBasePacketResult(ushort major, ushort minor, short result, string errorMsg)
        {
            if (OnPacketResult != null)
            {
                OnPacketResult.ValidInvoke(major, minor, result, errorMsg);
            }
        }

        public BasePacket GetPacketProc(MAJOR major)
        {
            // Only the low eight bits of the enum value form the key: a value of 258 (0x0102)
            // looks up major 2.
            byte keyMajor = (byte)((ushort)major);

            if (_packetList.ContainsKey((ushort)keyMajor) == false)
            {
                return null;
            }

            return _packetList[(ushort)keyMajor];
        }
        #region PacketCallback
        /// <Summary>
        /// packet Callback을 받는 객체로 부터 Callback 등록
        /// </Summary>
        /// <param name="obj"></param>
        public void AddNetworkCallback(object obj)
        {
            // Class-level attributes register obj as a result callback for each listed minor; obj
            // as IPacketCallbackBase gives null when obj does not implement the interface.
            var classAttributes = (obj.GetType().GetCustomAttributes(typeof(PacketCallbackAttribute), true) as PacketCallbackAttribute[]);
            for (int i = 0; i < classAttributes.Length; i++)
            {
                if (_packetList.ContainsKey(classAttributes[i].Major) == true)
                {
_packetList[classAttributes[i].Major].AddResultCallback(classAttributes[i].Minor, obj as IPacketCallbackBase);
                }
            }
            // GetMethods returns only public methods, so an attributed non-public method is never
            // registered; each attribute on a method adds one parameter callback.
            var methodList = obj.GetType().GetMethods();
            for (int i = 0; i < methodList.Length; i++)
            {
                var methodAttributes = (methodList[i].GetCustomAttributes(typeof(PacketCallbackAttribute), true) as PacketCallbackAttribute[]);
                for (int j = 0; j < methodAttributes.Length; j++)
                {
                    if (_packetList.ContainsKey(methodAttributes[j].Major) == true)
                    {
                        _packetList[methodAttributes[j].Major].AddParameterCallback(methodAttributes[j].Minor, obj, methodList[i], obj as IPacketCallbackBase);
                    }
                }
            }
        }
        /// <Summary>
        /// packet Callback을 받는 객체로 부터 Callback 제거
        /// </Summary>
        /// <param name="obj"></param>
        public void RemoveNetworkCallback(object obj)
        {
            // Removal repeats the same scan, so it undoes what AddNetworkCallback added as long as
            // the packet list holds the same majors.
            var classAttributes = (obj.GetType().GetCustomAttributes(typeof(PacketCallbackAttribute), true) as PacketCallbackAttribute[]);
            for (int i = 0; i < classAttributes.Length; i++)
            {
                if (_packetList.ContainsKey(classAttributes[i].Major) == true)
                {
                    _packetList[classAttributes[i].Major].RemoveResultCallback(classAttributes[i].Minor, obj as IPacketCallbackBase);
                }
            }
            var methodList = obj.GetType().GetMethods();
            for (int i = 0; i < methodList.Length; i++)
            {
                var methodAttributes = (methodList[i].GetCustomAttributes(typeof(PacketCallbackAttribute), true) as PacketCallbackAttribute[]);
                for (int j = 0; j < methodAttributes.Length; j++)
                {
                    if (_packetList.ContainsKey(methodAttributes[j].Major) == true)
                    {
                        _packetList[methodAttributes[j].Major].RemoveParameterCallback(methodAttributes[j].Minor, obj, methodList[i]);
                    }
                }
            }
        }
        #endregion packetCallback
    }
}
