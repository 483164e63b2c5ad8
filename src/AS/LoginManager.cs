using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Firebase.Analytics;
using Firebase;
using System;
using System.Linq;

namespace AS
{
    /// <summary>
    /// 로그인 매니저
    /// </summary>
    public class LoginManager
    {
        /// <summary>
        /// Reports file currentCount of maxCount with downloadRate. On completion it is called once
        /// more with count equal to max, rate 1 and an empty file name.
        /// </summary>
        public delegate void ProgressCallback(int currentCount, int maxCount, float downloadRate, string downloadFileName);

        /// <summary>
        /// Singleton instance
        /// </summary>
        private static LoginManager _instance = null;
        public static LoginManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LoginManager();
                }
                return _instance;
            }
        }

        // Login result callback delegate
        public ProgressCallback OnProgress = null;
        public System.Action OnDownloadStart = null;
        public System.Action OnDownloadCompleted = null;
        public System.Action OnDownloadError = null;
        public System.Action<string> OnLoadingMessage = null;
        // Login Flow End
        public System.Action LoginDoneCallback = null;

        // Coroutine 참조
        private Coroutine _loginProcess = null;

        // Login Timeout Time
        private const float LOGIN_TIMEOUT = 60f;

        /// <summary>
        /// The automatic retry delay is 10 + 1 × _errorCount seconds, so retries wait 10 s, 11 s,
        /// 12 s and so on.
        /// </summary>
        private float _loginRestartDelayTime = 10f;
        private float _loginRestartAddTime = 1f;


        /// <summary>
        /// 로그인 프로세스 완료 여부 확인 플래그
        /// </summary>
        private bool _isLoginProcessSuccess = false;
        public bool IsLoginProcessSuccess { get { return _isLoginProcessSuccess; } }

        // 로그인 프로세스 단계 유효 여부
        private bool _isValidStateLogin = false;
        public bool IsValidStateLogin { get { return _isValidStateLogin; } }

        // 네트워크 실패 시 재 시도 카운트
        private int _errorCount = 0;
        // GUEST 사용자가 실제 포텔 사용자로 로그인 했을 시 컨플릭트 처리
        private bool _checkConflict = false;
        public bool CheckConflict { get { return _checkConflict; } set { _checkConflict = value; } }

        // 화이트 리스트 체크 여부
        private bool _checkWhiteList = false;
        // 구입 복원 체크 여부
        private bool _checkRetryPurchase = false;
        // 로그인 프로세스 단계 완료 상태
        private bool _loginProcessDone = false;
        private bool _preferenceDataLoadProcessDone = false;
        private bool _bundleProcessDone = false;
        private bool _initializePurchaseProcessDone = false;

        private bool _messageBoxConfirm = false;



        /// <summary>
        /// 로그인 프로세스 시작
        /// </summary>
        public void Init()
        {
            // Resets the step flags so StartLogin redoes every step. _errorCount and
            // _checkRetryPurchase are left as they are, so retry delays keep growing across
            // StartLogin calls.
            _isLoginProcessSuccess = false;
            _isValidStateLogin = false;
            _checkConflict = false;
            _checkWhiteList = false;
            _loginProcessDone = false;
            _bundleProcessDone = false;
            _preferenceDataLoadProcessDone = false;
            _initializePurchaseProcessDone = false;
        }


        /// <summary>
        /// 로그인 프로세스 시작
        /// </summary>
        public void StartLogin(float delayTime = 0f)
        {
            Init();

            // Stopping first keeps only one login coroutine and one bundle download alive.
            StopLogin();//중복으로 호출될수 있으므로 Stop을 해준다

            _loginProcess = CommonUtility.StartCoroutine(LoginProcess(delayTime));
        }

        /// <summary>
        /// 로그인 프로세스 중지
        /// 단, 로그인 타임아웃이나 로그인 에러 발생 시에는 사용하지 않고, 팝업에서 확인을 누른 후의 처리에서만 이 함수를 사용할 것
        /// => 로딩의 경우 재시도나 종료 팝업이 나오지만, 유저의 선택 없이는 종료하지 않음.
        /// </summary>
        void StopLogin()
        {
            // Stops the running login coroutine and cancels any bundle download it started.
            CommonUtility.StopCoroutineAndInitialize(ref _loginProcess);

            // 중간에 끊겨 있을 지도 모르는 번들 다운로드를 캔슬함
            if (AssetBundleManager.Instance != null)
            {
                AssetBundleManager.Instance.DefaultBundleDownLoadStop();
            }
        }

        /// <summary>
        /// 로그인 프로세스 리셋
        /// </summary>
        void Restart(float delayTime = 0f)
        {
            // Unlike StartLogin, this skips Init. Steps whose done flags are already set (sign-in,
            // preference data, bundles, purchase init) are skipped on the retry.
            StopLogin();
            _loginProcess = CommonUtility.StartCoroutine(LoginProcess(delayTime));
        }

        void LoadingMessage(string msg, bool languageKey = true)
        {
            if (languageKey)
            {
                msg = LanguageUtility.GetDescription(msg);
            }

            if (OnLoadingMessage != null)
            {
                OnLoadingMessage.ValidInvoke(msg);
            }
        }

        // 로그인 실패루틴 카운트 체크
        void CheckErrorCount()
        {
            // The delay uses the count before the increment, so the first retry waits exactly the
            // base delay.
            Restart(_loginRestartDelayTime + (_loginRestartAddTime * _errorCount));
            ++_errorCount;
        }

        /// <summary>
        /// 기본적인 오류 메시지를 caller로 부터 받아 팝업 처리
        /// </summary>
        void ErrorMsgProcess(string errorMsg)
        {
            // Stops the current pass first, whichever branch follows.
            StopLogin();

            // A player who has finished loading before keeps playing on local data and retries
            // silently after a delay. A first-time player gets a retry or quit prompt instead.
            if (OffLineDataManager.Instance.UserInfo.PlayValidState) // 로딩을 한번은 한 상태
            {
                if (!_isValidStateLogin) // 한번이라도 Login 처리를 하지 않은 상태이면 Data load & set
                {
                    DefaultLoadAndSetData();
                }

                _isValidStateLogin = true;
                CheckErrorCount();
            }
            else
            {
                MessageBoxUtility.MessageBoxConfirmCancel(string.Format(LanguageUtility.GetDescription("TITLE_MSG_LOGIN_ERR"), errorMsg),
                    () => { Restart(); },
                    () => { Application.Quit(); },
                    () => { Application.Quit(); });
            }
        }

        /// <summary>
        /// 로그인 API 호출 후 처리
        /// </summary>
        IEnumerator Login()
        {
            // Sign-in already finished in an earlier pass, so a restart does not sign in again.
            if (_loginProcessDone)
            {
                yield break;
            }

            var userInfo = OffLineDataManager.Instance.UserInfo;

            // 1. 플랫폼 로그인 처리
            LoginUtility.Login((isGuest, id, errorMsg) =>
            {
                // The player stays a guest only if the platform returns a guest and no SnId is
                // stored; every other result clears IsGuest. A stored guest who signs in with a
                // real account raises _checkConflict.
                if (isGuest && String.IsNullOrEmpty(userInfo.SnId))
                {
                    OffLineDataManager.Instance.UserInfo.IsGuest = isGuest;
                }
                else
                {
                    if (userInfo.IsGuest && !isGuest)
                    {
                        _checkConflict = true;
                    }
                    userInfo.IsGuest = false;
                }
                // The stored SnId is always replaced by the id from this sign-in, then saved.
                OffLineDataManager.Instance.UserInfo.SnId = id;

                OffLineDataManager.Instance.SaveUserInfoData();
                _loginProcessDone = true; // 푬렌즘 로그인 처리가 정상 처리되어 로그인 ID 정보를 받은 상태.
            });

            while (!_loginProcessDone)
            {
                yield return WaitSecond.EndOfFrame;
            }
        }

        /// <summary>
        /// 파이어베이스 InitLog
        /// </summary>
        IEnumerator FirebaseInit()
        {
            bool isComplete = false;
            // ContinueWith may run off the main thread, so the result comes back through a flag
            // polled each frame. A failed dependency check still completes, and login continues
            // with Firebase logging turned off.
            Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                var dependencyStatus = task.Result;
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    FirebaseLogEvnet.Instance.IsUseFirebase = true;
                    isComplete = true;
                }
                else
                {
                    Debug.LogError(System.String.Format("Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                    FirebaseLogEvnet.Instance.IsUseFirebase = false;
                    isComplete = true;
                }
            });
            while (!isComplete)
            {
                yield return null;
            }
        }

        /// <summary>
        /// 로그인 프로세스 단계 처리
        /// </summary>
        IEnumerator LoginProcess(float delayTime = 0f)
        {
            // Yield for MonoBehaviour
            yield return null;

            // Retries pass a delay here. The one-frame yield always comes before it.
            if (delayTime > 0f)
            {
                yield return WaitSecond.Get(delayTime);
            }

            // Firebase Init
            yield return FirebaseInit();

            // 로딩 처리 로직.
            yield return Login(); // 로그인 처리


            // ================================================================
            // 3. 앱 설정파일 다운로드
            // 다운로드 받음으로서 앱 설정과 관련된 주요 설정 정보를 세팅한다. 예를 들면 어떤 서버인가를 설정 하는 것이다. 개발 서버 인가? 라이브 서버 인가?
            if (!_preferenceDataLoadProcessDone)
            {
                // Preference data must load before the bundle step, because it can switch the
                // bundle server to the test server. ErrorMsgProcess is handed in so a load failure
                // goes to retry or prompt.
                yield return AssetBundleManager.Instance.PreferenceDataLoad(ErrorMsgProcess); // PreferenceData.csv 파일을 로드...
                yield return CheckPreferenceData();
            }

            // ================================================================
            //==================================================================
            // 4. 에셋 번들 데이터 로드
            if (!_bundleProcessDone)
            {
                // The manifest and download list must load before DefaultResourceDownload reads
                // DefaultDownloadList.
                yield return AssetBundleManager.Instance.ManifestFileInfoDownLoad(ErrorMsgProcess);
                yield return AssetBundleManager.Instance.DownloadListDataLoad(ErrorMsgProcess);

                yield return DefaultResourceDownload();
            }
            // ================================================================

            DefaultLoadAndSetData();

            // ================================================================
            // 디폴트 다운로드후 필요 시작 데이터 이기때문에 오프라인 처리 변수 여부는 상관없이 옵져버 처리
            yield return InitializePurchase();
            // ================================================================

            // ================================================================
            // 미처리 구입 처리 체크
            yield return RetryPurchase();
            // ================================================================

            // ================================================================
            // SocialManager Init
            SocialToolUtility.Init();
            // ================================================================

            OffLineDataManager.Instance.UserInfo.PlayValidState = true;
            // PlayValidState becomes true only after a full pass. It decides whether later errors
            // and download cancels fall back to local data or prompt the player.
            OffLineDataManager.Instance.SaveUserInfoData();

            // 로그인 프로세스 완료 플래그
            _isLoginProcessSuccess = true;

            // Login Done Callback
            if (LoginDoneCallback != null)
            {
                LoginDoneCallback();
            }
        }

        /// <summary>
        /// 결제 초기화
        /// </summary>
        private IEnumerator InitializePurchase()
        {
            if (_initializePurchaseProcessDone)
            {
                yield break;
            }

            // Success sets the done flag. An error goes through ErrorMsgProcess, which stops this
            // coroutine, so on failure the wait below ends with it.
            Purchaser.Instance.InitializePurchasing(() =>
            {
                _initializePurchaseProcessDone = true;
            }, errorMsg =>
            {
                ErrorMsgProcess(errorMsg);
            });

            while (!_initializePurchaseProcessDone)
            {
                yield return WaitSecond.EndOfFrame;
            }
        }


        /// <summary>
        /// 초기값 설정
        /// </summary>
        private void DefaultLoadAndSetData()
        {
            // 기본 CSV 리소스 불러온 후에 CSV 데이터 초기화 진행
            CSVDataManager.Instance.LoadCSVData();

            // 기본 사운드 불러온 후 사운드 초기화 진행
            SoundManager.Instance.LoadDefaultSound();

            DataManager.Instance.Init();

            // Save가 false인 테스트 광고 처리
            IntersstitialAdCSVData adData = IntersstitialAdUtility.GetInterstitialADInfo(OffLineDataManager.Instance.UserInfo.TestType);

            // AD 설정이 있다면
            if (adData != null)
            {
                // 테스트용 광고 갯수 초기화.
                if (!adData.IsSave)
                {
                    // When the ad setting's IsSave is false, the ad count restarts at 0 on every
                    // data load.
                    OffLineDataManager.Instance.UserInfo.AdCount = 0;
                    OffLineDataManager.Instance.SaveUserInfoData();
                }
            }
        }

        private IEnumerator RetryPurchase()
        {
            yield return null;

            // Every stored purchase whose productId maps to a package adds that package index.
            // Unknown products are skipped, and the data is saved once after the loop.
            List<StoreData> listData = Purchaser.PurchaseDataList;
            for (int i = 0; i < listData.Count; ++i)
            {
                var purchaseData = listData[i];
                if (purchaseData != null)
                {
                    PackageItemCSVData packageData = PackageItemUtility.GetPackageItemInfo(purchaseData.productId);
                    if (packageData != null)
                    {
                        OffLineDataManager.Instance.PurchaseInfo.AddPackageItem(packageData.Index);
                    }
                }
            }

            OffLineDataManager.Instance.SavePurchaseInfoData();
        }

        IEnumerator CheckPreferenceData()
        {
            // Yield for MonoBehaviour
            yield return null;

            {
                // 광고 테스트 여부
                ABTestType testTypeA = PreferenceDataUtility.GetTestTypeA();
                ABTestType testTypeB = PreferenceDataUtility.GetTestTypeB();

                byte[] source = System.Text.Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier);
                // The device id must give at least four UTF-8 bytes, or BitConverter.ToInt32
                // throws. The same id always lands in the same group. Negative values split too:
                // -3 % 2 is -1, not 0, so -3 goes to group B.
                int idx = System.BitConverter.ToInt32(source, 0);

                // idx 값에 따라 0, 1 값으로 리턴. AB 그룹(2개) 중 하나로 분류.
                if (idx % 2 == 0)
                {
                    OffLineDataManager.Instance.UserInfo.TestType = testTypeA;
                }
                else
                {
                    OffLineDataManager.Instance.UserInfo.TestType = testTypeB;
                }
            }
            // 광고 Save 정보 설정(번들 다운 받은 후의 정보로 설정되어야함)
            OffLineDataManager.Instance.SaveUserInfoData();


            bool inspectPass = false;
            if (PreferenceDataUtility.IsInspect())
            {
            }


            if (PreferenceDataUtility.IsInspect() && !inspectPass)
            {
                // 점검
                MessageBoxUtility.MessageBoxConfirm(PreferenceDataUtility.InspectMessage(), () =>
                {
                    Application.Quit();
                }, () =>
                {
                    Application.Quit();
                });
                StopLogin();
            }
            else if (PreferenceDataUtility.IsUnderVersion())
            {
                // 하위 버전
                MessageBoxUtility.MessageBoxConfirm(
                LanguageUtility.GetDescription("TITEL_MSG_NEW_VERSION"),
                () =>
                {
                    Application.OpenURL(ConstantUtility.Market_URL);
                    Application.Quit();
                }, () =>
                {
                    Application.Quit();
                });
                // Both boxes quit the app. StopLogin ends the outer login coroutine at its next
                // yield, so no later step runs.
                StopLogin();
            }
            else if (PreferenceDataUtility.IsTestEnvironment())
            {
                // 서버 환경 설정 (테스트 환경 세팅)
                NetworkUtility.SetServerType(GameServerType.DQ);
                // The game and bundle servers switch to the test type before the manifest download
                // in the next step.
                AssetBundleUtility.SetBundleServer(BundleServerType.DQ);
            }
            _preferenceDataLoadProcessDone = true;
        }

        /// <summary>
        /// 지정한 조건이 true가 될 때까지 대기하는 코루틴 반환.
        /// 타임아웃 단위는 초, 타임아웃 시 결과로 true가 전달됨.
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        IEnumerator CheckTimeout(System.Func<bool> condition, System.Action<bool> onResult = null, float timeout = LOGIN_TIMEOUT)
        {
            // Counts unscaled time, so a Pause, which sets timeScale to 0, does not freeze the
            // timeout. A result of true means the timeout was reached.
            float curTime = 0f;
            bool result = false;

            while (!condition())
            {
                curTime += Time.unscaledDeltaTime;
                if (curTime >= timeout)
                {
                    result = true;// 타임아웃.
                    break;
                }

                yield return null;
            }

            if (onResult != null)
            {
                onResult(result);
            }
        }

        /// <summary>
        /// 번들이 Asset에 등록되어 있는지 확인
        /// </summary>
        /// <returns></returns>
        private IEnumerator DefaultResourceDownload()
        {
            // Only bundles that are not already cached are queued for download.
            List<BundleDownloadInfoCSVData> defaultDownloadList = AssetBundleManager.Instance.DefaultDownloadList;

            // 다운 로드 파일 리스트 (번들 파일)
            List<string> downloadList = new List<string>();
            for (int i = 0; i < defaultDownloadList.Count; ++i)
            {
                if (ResourceLoad.IsCached(defaultDownloadList[i].DownloadBundleName) == false)
                {
                    downloadList.Add(defaultDownloadList[i].DownloadBundleName);
                }
            }

            if (downloadList.Count > 0)
            {
                // Waits for the player to confirm the size prompt. A cancel either stops the login
                // or loops through the quit prompt, so this wait ends only on confirm or when the
                // coroutine is stopped.
                yield return DownloadMessageProcess(ResourceLoad.GetBundleFileSize(downloadList));

                // 다운로드 파일 저장공간 체크
                if (ResourceLoad.CheckAvailableSpace(downloadList) == false)
                {
                    // Space is checked only after the player agrees, and a full disk leaves only
                    // quitting.
                    MessageBoxUtility.MessageBoxConfirm(
                        LanguageUtility.GetDescription("TITLE_MSG_STORAGE_FULL_ERR"),
                        confirm: () => { Application.Quit(); },
                        exit: () => { Application.Quit(); });
                    yield break; // => 다운로드 진행 불가능!
                }

                // Cleared before downloading so an interrupted download counts as never loaded:
                // later errors prompt instead of silently falling back.
                OffLineDataManager.Instance.UserInfo.PlayValidState = false;
                OffLineDataManager.Instance.SaveUserInfoData();

                yield return ResourceDownload(downloadList);
            }
            else
            {
                // Nothing is missing, so data loads at once and the bundle step is marked done.
                DefaultLoadAndSetData();
                _isValidStateLogin = true;
                _bundleProcessDone = true;
            }
        }

        private IEnumerator DownloadMessageProcess(string downloadFileSize)
        {
            // Reset before each prompt so an earlier confirm does not skip this one.
            _messageBoxConfirm = false;
            DownloadMessage(downloadFileSize);

            while (!_messageBoxConfirm)
            {
                yield return WaitSecond.EndOfFrame;
            }
        }

        private void DownloadMessage(string downloadFileSize)
        {
            System.Action cancel = () =>
                {
                    // A returning player may decline and play on existing data. A first-time
                    // player must download or quit, and declining the quit prompt shows the
                    // download prompt again.
                    if (OffLineDataManager.Instance.UserInfo.PlayValidState) // 로딩을 한번은 한 상태
                    {
                        StopLogin();
                        DefaultLoadAndSetData();
                        _isValidStateLogin = true;
                    }
                    else
                    {
                        DownloadCancelMessage(downloadFileSize);
                    }
                };
            MessageBoxUtility.MessageBoxConfirmCancel(string.Format(LanguageUtility.GetDescription("TITEL_MSG_DOWNLOAD"), downloadFileSize),
                confirm: () => // {0} MB을 사용해서 추가
                {
                    _messageBoxConfirm = true;
                }, cancel: cancel, exit: cancel);
        }

        private void DownloadCancelMessage(string downloadFileSize)
        {
            MessageBoxUtility.MessageBoxConfirmCancel(
                LanguageUtility.GetDescription("BUNDLE_DOWNLOAD_CANCEL"), () =>
                {
                    Application.Quit();
                }, () =>
                {
                    DownloadMessage(downloadFileSize);
                }, () =>
                {
                    DownloadMessage(downloadFileSize);
                });
        }


        /// <summary>
        /// 리소스 다운로드
        /// </summary>
        /// <returns></returns>
        IEnumerator ResourceDownload(List<string> downloadList)
        {
            // 다운로드 시작

            if (downloadList.Count > 0)
            {
                // Firebase Log Start
                FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.bundle_download_start);


                // Download Start Callback
                if (OnDownloadStart != null)
                {
                    OnDownloadStart.ValidInvoke();
                }

                yield return AssetBundleManager.Instance.BundleDownLoad(downloadList, (currentCount, maxCount, downloadrate, downFilename) =>
                {
                    if (OnProgress != null)
                    {
                        OnProgress.ValidInvoke(currentCount, maxCount, downloadrate, downFilename);
                    }
                }, errorMsg =>
                {
                    if (OnDownloadError != null)
                    {
                        OnDownloadError.ValidInvoke();
                    }

                    ErrorMsgProcess(errorMsg);
                },
                () =>
                {
                    if (OnProgress != null)
                    {
                        OnProgress.ValidInvoke(downloadList.Count, downloadList.Count, 1f, string.Empty);
                    }
                });


                // Download Done Callback
                if (OnDownloadCompleted != null)
                {
                    OnDownloadCompleted.ValidInvoke();
                }

                // Firebase Log end
                FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.bundle_download_done);

                // Set only after a download finishes, so a later restart skips the bundle step.
                _bundleProcessDone = true;
            }

            yield return null;
        }
    }
}
