/*
 * Holds the callbacks for one major packet number and routes each received minor to them.
 * PacketManager hands a minor and its data to MsgProc. MsgProc asks the minor's receiver delegate
 * for a result code, passes that code to the result callbacks registered for the minor, then
 * raises OnPacketResult. SendParameterCallback is a separate path that calls registered methods by
 * reflection with caller-supplied arguments. All three callback tables are keyed by minor and are
 * filled by the Add and Remove methods, mostly from PacketManager's attribute scan.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

namespace AS
{
    public class BasePacket
    {
        /// <summary> 모든 패킷의 시작지점 </summary>
        public ServerType ServerType { get; set; }

        /// <summary> 패킷의 major </summary>
        public ushort Major { get; set; }

        /// <Summary> 결과 값은 있지만 data를 해석해야하는 Callback </Summary>
        private Dictionary<ushort, List<IPacketCallbackBase>> _resultCallback;

        /// <Summary> 결과 값이 data를 해석 처리하는 Callback</Summary>
        private Dictionary<ushort, List<ParameterCallbackInfo>> _parameterCallback;

        /// <summary> 결과 값  ServerPacket.cs -> Result :: Protocol </summary>
        protected Dictionary<ushort, PacketReceiveCallback> _packetReceiver;

        /// <summary> KeyValue : <minor, path> </summary>
        protected Dictionary<ushort, string> _packetPath = new Dictionary<ushort, string>();

        /// <summary>
        /// Leaves the callback tables unset, with only _packetPath created, so MsgProc and the Add,
        /// Remove and Send methods need the two-argument constructor.
        /// </summary>
        public BasePacket() { }

        public BasePacket(ServerType serverType, ushort major)
        {
            ServerType = serverType;
            Major = major;

            _resultCallback = new Dictionary<ushort, List<IPacketCallbackBase>>();
            _packetReceiver = new Dictionary<ushort, PacketReceiveCallback>();
_parameterCallback = new Dictionary<ushort, List<ParameterCallbackInfo>>();
        }

        /// <Summary>
        /// 모든 major/minor의 결과/에러  값이 Return 되는 CallBack
        /// 공통적으로 처리가 필요한 부분(Error 예외처리, json drive의 파싱문제 알림 등)
        /// </Summary>
        public event PacketResultOrErrorCallback OnPacketResult;

        /// <Summary>
        /// Major 별 패킷에 대한 처리.
        /// 결과 값(Result)은 알고 있지만, Data를 분석하여 처리를 해야하는 부분(json의 binary 처리 등)
        /// </Summary>
        /// <param name="minor"></param>
        /// <param name="data"></param>
        public void MsgProc(ushort minor, object data, bool isError = false)
        {
            // Minors with no receiver delegate are dropped here: no result callback and no
            // OnPacketResult are raised for them.
            if (_packetReceiver.ContainsKey(minor) != false)
            {
                // packet Result call
                short result = _packetReceiver[minor].Invoke(minor, data, isError);

                // Result callbacks run before the global event, and only after the receiver has
                // produced the code.
                PacketResultProcess(minor, result);

                // packet result 공용 callback(global callback)
                if (OnPacketResult != null)
                {
                    // A string payload is forwarded as the message text; any other payload, or
                    // null, is sent as an empty string.
                    if (data != null && data is string)
                    {
                        OnPacketResult.ValidInvoke(Major, minor, result, (string)data);
                    }
                    else
                    {
                        string errorMsg = string.Empty;
                        OnPacketResult.ValidInvoke(Major, minor, result, errorMsg);
                    }
                }
            }
        }

        #region Result Callback
        /// <Summary> Result Callback 등록 </Summary>
        public void AddResultCallback(ushort minor, IPacketCallbackBase resultCallback)
        {
            // List.Contains uses Equals, so registering the same object twice for one minor keeps
            // a single entry.
            if (_resultCallback.ContainsKey(minor))
            {
var target = _resultCallback[minor];
if (target.Contains(resultCallback) == true)
{
	return;
}
target.Add(resultCallback);
            }
            else
            {
_resultCallback.Add(minor, new List<IPacketCallbackBase>());
_resultCallback[minor].Add(resultCallback);
            }
        }

        /// <Summary> Result Callback 제거  </Summary>
        public void RemoveResultCallback(ushort minor, IPacketCallbackBase resultCallback)
        {
if (_resultCallback.ContainsKey(minor) == false)
{
	return;
}
var resultCallbackTarget = _resultCallback[minor];				
if (resultCallbackTarget.Contains(resultCallback) == false)
{
	return;
}
// The minor's list is kept even when it becomes empty.
resultCallbackTarget.Remove(resultCallback);
        }

        /// <summary>
        /// Clears every minor at once, unlike RemoveAllParameterCallback, which drops a single
        /// minor.
        /// </summary>
        public void RemoveAllResultCallback()
        {
_resultCallback.Clear();
        }
        #endregion Result Callback

        #region Parameter Callback
        /// <Summary> Parameter Callback 등록 </Summary>
        public void AddParameterCallback(ushort minor, object target, MethodInfo methodInfo, IPacketCallbackBase resultCallback)
        {
            if (_parameterCallback.ContainsKey(minor))
            {
var parameterCallbackTarget = _parameterCallback[minor];
// An entry is identified by the target and method pair; a second call with the same pair is
// ignored even if its resultCallback differs.
var param = parameterCallbackTarget.Find(value => (value._target == target && value._methodInfo == methodInfo));
if (param != null)
{
	return;
}

parameterCallbackTarget.Add(new ParameterCallbackInfo()
{
	_target = target,
	_methodInfo = methodInfo,
	_packetCallbackBase = resultCallback,
});
            }
            else
            {
_parameterCallback.Add(minor, new List<ParameterCallbackInfo>());
_parameterCallback[minor].Add(new ParameterCallbackInfo()
{
	_target = target,
	_methodInfo = methodInfo,
	_packetCallbackBase = resultCallback,
});
            }
        }

        /// <Summary> Parameter Callback 제거 </Summary>
        public void RemoveParameterCallback(ushort minor, object target, MethodInfo methodInfo)
        {
if (_parameterCallback.ContainsKey(minor) == false)
{
	return;
}

var parameterCallbackTarget = _parameterCallback[minor];

// Matches by the same target and method pair used when adding, so the resultCallback is not part
// of the key.
var param = parameterCallbackTarget.Find(value => (value._target == target && value._methodInfo == methodInfo));
if (param == null) ///<None Exist
{
	return;
}

parameterCallbackTarget.Remove(param);
        }

        public void RemoveAllParameterCallback(ushort minor)
        {
            _parameterCallback.Remove(minor);
        }

        #endregion Parameter Callback

        /// <summary> 해당 패킷의 Result/Error 값이 오면 호출됨으로 Result/Error 값에 대한 공통 부분 처리 </summary>
        public void PacketResultProcess(ushort minor, short result)
        {
            if (_resultCallback.ContainsKey(minor) == false)
            {
                return;
            }
var resultCallbackTarget = _resultCallback[minor];
for (int i = 0; i < resultCallbackTarget.Count; i++)
{
	// Equals(null) lets an object whose Equals reports itself as null, as a destroyed Unity
	// component does, be passed over; such entries, and those with ValidPacketRecvState false,
	// stay in the list.
	if (!resultCallbackTarget[i].Equals(null) && resultCallbackTarget[i].ValidPacketRecvState == true)
	{
		// The major passed on is this packet's own Major, not one read from the data.
		resultCallbackTarget[i].PacketResultCallback(Major, minor, result);
	}
}
        }

        public void SendParameterCallback(ushort minor, params object[] parameter)
        {
            if (_parameterCallback.ContainsKey(minor) == false)
            {
                return;
            }

            var parameterCallbackTarget = _parameterCallback[minor];
            for (int i = 0; i < parameterCallbackTarget.Count; i++)
            {
                var target = parameterCallbackTarget[i];

                ///<destory된 object는 참조 할 경우 null + none null 2파전임으로 두개 다 제거
                if (target.Equals(null) || target._packetCallbackBase.Equals(null) || target._packetCallbackBase.ValidPacketRecvState == false)
                {
                    continue;
                }

                #region 함수의 parameter 검사
                var methodParamsInfo = target._methodInfo.GetParameters();
                // A method with no parameters is called whatever arguments were sent, including
                // none.
                if (methodParamsInfo.Length == 0)
                {
target._methodInfo.Invoke(target._target, null);
                }
                else
                {
bool checking = true;
if (parameter.Length == methodParamsInfo.Length)
{
	for (int j = 0; j < parameter.Length; j++)
	{
		// Types must match exactly: for a method taking (int, string), arguments (5, "a") pass,
		// while (5L, "a") or a subclass instance for a base-type parameter fail, and the method is
		// silently not called.
		if (parameter[j].GetType() != methodParamsInfo[j].ParameterType)
		{
			checking = false;
			break;
		}
	}
}
else
{
	checking = false;
}

if (checking == true)
{
	// The same parameter array goes to every matching method; an exception thrown inside Invoke
	// stops the loop, so later entries are not called.
	target._methodInfo.Invoke(target._target, parameter);
}
                }
                #endregion ///<함수의 parameter 검사
            }
        }

        /// <summary>
        /// Returns the path registered for the minor in _packetPath, or an empty string when none
        /// is set.
        /// </summary>
        protected string GetMinorPath(ushort minor)
        {
            if (_packetPath.ContainsKey(minor) == true)
            {
                return _packetPath[minor];
            }
            return string.Empty;
        }
    }
}
