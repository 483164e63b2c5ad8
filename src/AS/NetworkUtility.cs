/*
 * Holds per-environment server addresses and picks the active set. It also builds request URLs
 * with query strings and defines a coroutine that posts to a URL with a time-out. The static
 * constructor selects the LIVE set, and SetServerType can later switch to Dev or DQ.
 * ServerType.Game resolves to the HTTP game URL of the current set. TcpServerInfo carries a host,
 * a port kept as text and an IsDNS flag.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;

namespace AS {
    public class ParameterCallbackInfo {
        public object _target;
        public System.Reflection.MethodInfo _methodInfo;
        public IPacketCallbackBase _packetCallbackBase;
    }
     
    public class NetworkUtility {
        public class TcpServerInfo
        {
            public string IP { get; private set; }
            public string Port { get; private set; }
            public bool IsDNS { get; private set; }

            public TcpServerInfo(string ip ="", string port = "", bool isDns = false)
            {
                IP = ip;
                Port = port;
                IsDNS = isDns;
            }

            /// <summary>
            /// Joins IP and Port with a colon; for example, host "h" and port "1" give "h:1".
            /// </summary>
            public override string ToString()
            {
                return IP + ":" + Port;
            }
        }

        public class ServerURLInfo
        {
            public string _gameServerUrl { get; private set; }
            public TcpServerInfo _tcpServerInfo { get; private set; }

            public ServerURLInfo(string gameServerUrl = "", TcpServerInfo tcpServerInfo = null)
            {
                _gameServerUrl = gameServerUrl;
                _tcpServerInfo = tcpServerInfo;
            }
        }

        private static ServerURLInfo _dev = new ServerURLInfo("http://10.30.168.72:5000", new TcpServerInfo("10.30.168.72", "38309"));
        private static ServerURLInfo _dq = new ServerURLInfo("http://dq-game.example", new TcpServerInfo("dq-api.example", "38300",true));
        private static ServerURLInfo _live = new ServerURLInfo("https://game.example", new TcpServerInfo("battle.example", "38300",true));

        private static readonly float _packetTimeOutValue = 30.0f;

        /// <summary>
        /// The static field initializers above run before this body, so _dev, _dq and _live already
        /// exist when SetServerType(LIVE) looks them up. _currentServerURLInfo has no initializer,
        /// so it keeps the value set here.
        /// </summary>
        static NetworkUtility() {
            SetServerType(GameServerType.LIVE);
        }
        private static GameServerType _gameServerType;

        public static GameServerType GameServerType {
            get {
                return _gameServerType;
            }
        }

        public static void SetServerType(GameServerType type) {
            _gameServerType = type;
            _currentServerURLInfo = GetServerURL(type);
        }

        private static ServerURLInfo _currentServerURLInfo;

        /// <summary>
        /// Any value other than Dev, DQ or LIVE yields null and leaves _currentServerURLInfo null.
        /// Later lookups through it then throw NullReferenceException.
        /// </summary>
        private static ServerURLInfo GetServerURL(GameServerType gameServertype) {
            switch (gameServertype) {
                case GameServerType.Dev:
                    return _dev;
                case GameServerType.DQ:
                    return _dq;
                case GameServerType.LIVE:
                    return _live;
            }

            return null;
        }

        /// <summary>
        /// Only ServerType.Game maps to a URL; any other server type gives an empty string.
        /// </summary>
        private static string GetServerURL(ServerType serverType) {
            switch (serverType) {
                case ServerType.Game:
                    return _currentServerURLInfo._gameServerUrl;
            }

            return string.Empty;
        }

        public static bool IsConnected { get {
                return true;
            } }

        public static void Connect(Action<bool> onConnect = null) {
            var server = _currentServerURLInfo._tcpServerInfo;
            string ip = server.IP;
            string port = server.Port;
        }

        public static void Disconnect() {
        }

        /// <summary>
        /// Exceptions raised inside the switch are caught and shown in a confirm message box
        /// instead of propagating to the caller.
        /// </summary>
        public static void SendPacket(ServerType serverType, NetworkType networkType, ushort major, ushort minor, string path, bool isLoading = false,Dictionary<string,string> header = null ) {
            try {
                switch (networkType) {
                    case NetworkType.TCP:
                        break;
                    case NetworkType.HTTP:
                        string url = GetServerURL(serverType);
                        break;
                }
            } catch (Exception e)
            {
                MessageBoxUtility.MessageBoxConfirm(e.Message);
            }
            
        }

        /// <summary>
        /// When asyncWait is set, a loading block is attached to the GameManager object. It stays
        /// up until IsLoadingCompleted turns true, which the time-out, error and normal exits all
        /// do.
        /// </summary>
        private static IEnumerator PostResponse(ushort major, ushort minor, string url, bool asyncWait, Action<string> exceptionCallback, Action<float> recvCallback,Dictionary<string, string> header) {
            bool IsLoadingCompleted = false;

            if (asyncWait) {
                LoadingBlockUtility.Loading(GameManager.Instance.gameObject, () => {
                    return IsLoadingCompleted;
                });
            }
            
            byte[] encryptData = null;

            // The default headers apply only when the caller passes null; a dictionary supplied by
            // the caller replaces them entirely.
            if (header == null)
                header = new Dictionary<string, string>() { { "Content-Type", "application/vnd.sample-bc" }, { "Accept", "application/vnd.sample-bc+msgpack" } };

            using (var www = new WWW(url, encryptData, header)) {
                // realtimeSinceStartup is used so that pausing or scaling game time does not
                // stretch the limit. The check runs once per frame.
                float startTime = Time.realtimeSinceStartup;

                while (!www.isDone) {
                    float currentTime = Time.realtimeSinceStartup;

                    // With the 30-second limit, a request started at 10.0 s times out on the first
                    // frame after 40.0 s.
                    if (startTime + _packetTimeOutValue < currentTime) {
                        if (exceptionCallback != null)
                            exceptionCallback(url + " Time Out");
                              
                        IsLoadingCompleted = true; 

                        // yield break leaves the using block, which disposes the WWW object before
                        // the coroutine ends.
                        yield break;
                    }

                    yield return null;
                }

                // The URL and the error text are passed to exceptionCallback when one is given.
                if (!string.IsNullOrEmpty(www.error)) {
                    if (exceptionCallback != null)
                        exceptionCallback(url + " " + www.error);
                                      
                    IsLoadingCompleted = true;
                }
                
            }

            IsLoadingCompleted = true;
        }

        /// <summary>
        /// The '?' and the removal of the final character happen only for a non-null dictionary.
        /// For an empty one, the removed character is the '?' itself, so baseurl plus prefix comes
        /// back unchanged. For example, "/a", "b" and {x=1, y=2} give "/ab?x=1&amp;y=2". Keys and
        /// values are appended as given, without escaping.
        /// </summary>
        public static string AddParameterQuery(string baseurl, string prefix, IDictionary<string, string> queryParam = null) {
            StringBuilder builder = new StringBuilder(string.Format("{0}{1}", baseurl, prefix));

            if (queryParam != null)
                builder.Append('?');

            if (queryParam != null)
                foreach (KeyValuePair<string, string> param in queryParam)
                    builder.AppendFormat("{0}={1}&", param.Key, param.Value);

            if (queryParam != null)
                builder.Remove(builder.Length - 1, 1);

            return builder.ToString();
        }
    }
}
