/*
 * A singleton MonoBehaviour that survives scene loads, starts the other managers, and passes
 * Unity's Update, LateUpdate, FixedUpdate and the game's pause state on to registered objects.
 * Objects join through AddManagerInterface or AddPauseResumeInterface. Each of these casts its
 * argument to every interface it handles and adds it once to each matching list, and the Remove
 * methods undo this. Pause sets Time.timeScale to 0, which also stops PlayTime from growing and
 * sets the BGM pitch to 0 in Update until UnPause restores it to 1.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AS
{
    // ==================================
    // 게임 매니저 스크립트
    // ==================================
    public class GameManager : MonoBehaviour
    {
        // ==================================
        // 프로퍼티
        // ==================================

        //싱글턴(instance에 대입된 오브젝트가 없을 경우 동적생성
        private static GameManager _instance = null;
        public static GameManager Instance
        {
            get
            {
                // ReferenceEquals ignores Unity's overloaded ==, so a destroyed instance still
                // counts as present and no new object is created for it.
                if (ReferenceEquals(_instance, null))
                {
                    GameObject managerObj = new GameObject();
                    managerObj.name = "GameManager";
                    // AddComponent runs Awake at once, so the lists and managers are initialized
                    // before Instance returns.
                    _instance = managerObj.AddComponent<GameManager>();
                }

                return _instance;
            }
        }

        //게임의 일시정지 여부를 나타낸다
        private bool _isPause = false;
        public bool IsPause { get { return _isPause; } }

        private bool _isTutorialPause = false;
        /// <summary>
        /// True only while a pause was started with tutorialPause true; UnPause clears it.
        /// </summary>
        public bool IsTutorialPause { get { return _isTutorialPause; } }

        //현재 게임의 플레이 시간을 나타낸다
        private float _playtime = 0.0f;
        /// <summary>
        /// Accumulates scaled Time.deltaTime, so it stays still while timeScale is 0.
        /// </summary>
        public float PlayTime { get { return _playtime; } }

        // 네트워크 상태
        public static NetworkReachabilityState NetworkState = null;

        /// <summary>
        /// Assigned in InitializeAwake, together with NetworkState.
        /// </summary>
        public static SceneControllManager SceneCtr = null;

        private System.DateTime _startDateTime;

        // ==================================
        // 변수선언
        // ==================================

        //일시정지 관련 인터페이스 
        private List<IPause> _pauseList = null;
        /// <summary>
        /// Filled by AddPauseResumeInterface; Pause and UnPause walk these lists in registration
        /// order.
        /// </summary>
        private List<IUnPause> _unpauseList = null;

        // 업데이트 및 관련 인터페이스 
        private List<ManagerUpdate> _update = null;
        /// <summary>
        /// Filled by AddManagerInterface and run from the matching Unity callbacks.
        /// </summary>
        private List<ManagerLateUpdate> _lateupdate = null;
        private List<ManagerFixedUpdate> _fixedupdate = null;

        // ==================================
        // 함수(일반)
        // ==================================

        //초기화 관련 (유니티 Awake) 
        private void InitializeAwake()
        {
            _pauseList = new List<IPause>();
            _unpauseList = new List<IUnPause>();
            _update = new List<ManagerUpdate>();
            _lateupdate = new List<ManagerLateUpdate>();
            _fixedupdate = new List<ManagerFixedUpdate>();

            NetworkState = new NetworkReachabilityState();
            SceneCtr = new SceneControllManager();

            // The managers are started in this order, with the option data loaded before the CSV
            // data, the offline data and analytics.
            SoundManager.Instance.Initialize();
            OptionDataManager.Instance.LoadOptionData();		// 옵션 데이터 로드
            CSVDataManager.Instance.DefaultLoadCSVData();
            OffLineDataManager.Instance.LoadOffLineData();
            AnalyticsManager.Instance.Init();
            TimeUtility.InitTime();
        }

        //초기화 관련 (유니티 Start)
        private void InitializeStart()
        {
            NotificationUtilit.Init_Notification();

            // Local Notification
            NotificationUtilit.CancelAllNotification();
        }


        //인터페이스 관련 
        public void AddPauseResumeInterface(IPauseResumeBase pauseresumebase)
        {
            // An object implementing both IPause and IUnPause lands in both lists; the Contains
            // checks stop duplicates, and a null argument adds nothing.
            IPause pause = pauseresumebase as IPause;

            if (pause != null)
            {
                if (_pauseList.Contains(pause) == false)
                {
                    _pauseList.Add(pause);
                }
            }

            IUnPause unpause = pauseresumebase as IUnPause;

            if (unpause != null)
            {
                if (_unpauseList.Contains(unpause) == false)
                {
                    _unpauseList.Add(unpause);
                }
            }
        }

        public void RemovePauseResumeInterface(IPauseResumeBase pauseresumebase)
        {
            // Entries that were never registered are ignored.
            IPause pause = pauseresumebase as IPause;

            if (pause != null)
            {
                if (_pauseList.Contains(pause))
                {
                    _pauseList.Remove(pause);
                }
            }

            IUnPause unpause = pauseresumebase as IUnPause;

            if (unpause != null)
            {
                if (_unpauseList.Contains(unpause))
                {
                    _unpauseList.Remove(unpause);
                }
            }
        }

        public void AddManagerInterface(BaseManager basemanager)
        {
            // An object can be registered for any combination of Update, LateUpdate and
            // FixedUpdate, depending on which interfaces it implements.
            ManagerUpdate update = basemanager as ManagerUpdate;

            if (update != null)
            {
                if (_update.Contains(update) == false)
                {
                    _update.Add(update);
                }
            }

            ManagerLateUpdate lateupdate = basemanager as ManagerLateUpdate;

            if (lateupdate != null)
            {
                if (_lateupdate.Contains(lateupdate) == false)
                {
                    _lateupdate.Add(lateupdate);
                }
            }

            ManagerFixedUpdate fixedupdate = basemanager as ManagerFixedUpdate;

            if (fixedupdate != null)
            {
                if (_fixedupdate.Contains(fixedupdate) == false)
                {
                    _fixedupdate.Add(fixedupdate);
                }
            }
        }

        public void RemoveManagerInterface(BaseManager basemanager)
        {
            ManagerUpdate update = basemanager as ManagerUpdate;

            if (update != null)
            {
                if (_update.Contains(update))
                {
                    _update.Remove(update);
                }
            }

            ManagerLateUpdate lateupdate = basemanager as ManagerLateUpdate;

            if (lateupdate != null)
            {
                if (_lateupdate.Contains(lateupdate))
                {
                    _lateupdate.Remove(lateupdate);
                }
            }

            ManagerFixedUpdate fixedupdate = basemanager as ManagerFixedUpdate;

            if (fixedupdate != null)
            {
                if (_fixedupdate.Contains(fixedupdate))
                {
                    _fixedupdate.Remove(fixedupdate);
                }
            }
        }

        //일시 정지,일시정지 해제 
        public void Pause(bool tutorialPause = false)
        {
            // A repeated Pause is ignored, so after Pause(true) then Pause(false) IsTutorialPause
            // stays true.
            if (_isPause)
            {
                return;
            }

            _isPause = true;
            Time.timeScale = 0.0f;

            _isTutorialPause = tutorialPause;

            for (int i = 0; i < _pauseList.Count; ++i)
            {
                _pauseList[i].Pause();
            }
        }

        public void UnPause()
        {
            // UnPause without a prior Pause does nothing and calls no listeners.
            if (_isPause == false)
            {
                return;
            }

            _isPause = false;
            _isTutorialPause = false;

            // Always restores a timeScale of 1, whatever it was before Pause.
            Time.timeScale = 1.0f;

            for (int i = 0; i < _unpauseList.Count; ++i)
            {
                _unpauseList[i].UnPause();
            }
        }

        // ==================================
        // 유니티 라이프 사이클
        // ==================================

        private void Awake()
        {
            // A second GameManager destroys its own GameObject and returns before any
            // initialization.
            if (_instance != null && !ReferenceEquals(this, _instance))
            {
                DestroyImmediate(gameObject);
                return;
            }

            _instance = this;

            // DontDestroyOnLoad works only on root objects, so the transform is detached from its
            // parent first.
            transform.parent = null;
            DontDestroyOnLoad(this);

            InitializeAwake();

            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // The screen is kept awake and the frame rate is capped at 40.
            Application.targetFrameRate = 40;
        }

        private void OnDestroy()
        {
        }

        private void OnApplicationPause(bool pause)
        {
        }

        private void OnApplicationQuit()
        {
        }

        // 게임이 시작될 때
        private void Start()
        {
            // 로컬 노티피케이션 설정
            InitializeStart();
        }

        private void Update()
        {
            _playtime += Time.deltaTime;

            // Indexing rechecks Count on each pass, so the list may change size during a loop
            // without an enumerator exception.
            for (int i = 0; i < _update.Count; ++i)
            {
                _update[i].Update();
            }

            // The BGM pitch follows timeScale, so it is 0 while paused and 1 after UnPause.
            SoundManager.Instance.GlobalBGM.pitch = Time.timeScale;
            SoundManager.Instance.GlobalInstrumentBGM.pitch = Time.timeScale;
        }

        private void LateUpdate()
        {
            for (int i = 0; i < _lateupdate.Count; ++i)
            {
                _lateupdate[i].LateUpdate();
            }
        }

        private void FixedUpdate()
        {
            for (int i = 0; i < _fixedupdate.Count; ++i)
            {
                _fixedupdate[i].FixedUpdate();
            }
        }
    }
}
