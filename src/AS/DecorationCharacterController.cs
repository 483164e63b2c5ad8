/*
 * Keeps one pooled avatar on the dressing screen, lets callers change its parts, motion, gender
 * and rotation, and saves it as a stored character with a screenshot thumbnail.
 * SetCharacterDecoration or DefaultCharacterCapture loads an avatar for a character index and
 * binds it to the rotate UI. A nonzero _currentCharacterIndex marks that a character is loaded,
 * and SetEnable(false) releases the avatar and sets the index back to zero. SaveCharacter may
 * first show an interstitial ad driven by a stored counter, then calls CaptureCharacter.
 * CaptureCharacter updates a leaderboard when logged in and calls CaptureCurrentCharacter, which
 * moves the parent into capture pose and restores it in the capture callback before the character
 * data is stored.
 */
using Firebase.Analytics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    public class DecorationCharacterController : CommonBehaviour
    {
        //배경
        [Header("[BG]")]
        [SerializeField]
        Image _bg = null;

        //케릭터가 생성될 장소
        [Header("[케릭터 오브젝트 생성 위치]")]
        [SerializeField]
        RectTransform _characterObjectParent = null;

        /// <summary>
        /// Applied to _characterObjectParent only while a capture runs; the capture callback puts
        /// back the values recorded in Awake.
        /// </summary>
        [Header("[케릭터 사진 찍을때 사용하는 값]")]
        [SerializeField]
        Vector3 _captureCharacterScale;
        [SerializeField]
        Vector3 _captureCharacterPosition;

        //케릭터 회전 UI
        [Header("[DecorationCharacterRotateUI]")]
        [SerializeField]
        DecorationCharacterRotateUI _decorationCharacterRotateUI = null;

        //Load한 케릭터 인덱스
        int _currentCharacterIndex = 0;

        //현재 꾸미기 옷
        ObjectPoolWrapper<AvatarController> _characterObject;

        /// <summary>
        /// Recorded in Awake before any capture changes the parent, so a finished capture returns
        /// it to its scene layout.
        /// </summary>
        Vector3 _characterObjectParentOrigineScale;
        Vector3 _characterObjectParentOriginePosition;

        /// <summary>
        /// Set in Awake and never cleared, so if several instances wake, the last one to wake is
        /// the one returned.
        /// </summary>
        static DecorationCharacterController _instance;
        public static DecorationCharacterController Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Index 0 means no character is loaded, so 0 cannot serve as a real character index.
        /// </summary>
        public bool IsSetCharacter
        {
            get { return _currentCharacterIndex != 0; }
        }

        /// <summary>
        /// The background stays hidden until SetEnable(true) turns it on.
        /// </summary>
        void Awake()
        {
            _instance = this;
            _bg.gameObject.SetActive(false);

            _characterObjectParentOrigineScale = _characterObjectParent.localScale;
            _characterObjectParentOriginePosition = _characterObjectParent.localPosition;
        }

        /// <summary>
        /// Returns the avatar to its pool and nulls the wrapper, so a second call does nothing and
        /// the null checks below see "no character".
        /// </summary>
        void ReleaseCharacterObject()
        {
            if (_characterObject != null)
            {
                _characterObject.Release();
                _characterObject = null;
            }
        }

        /// <summary>
        /// Without a loaded character it reports (false, "-1 Index") and changes nothing. Otherwise
        /// it saves the avatar's rotation, moves the parent to the capture scale and position and
        /// zeroes the rotation. The capture callback restores the parent and the saved rotation
        /// before forwarding the result. For example, a user yaw of 90 degrees is captured facing
        /// forward and then set back to 90.
        /// </summary>
        void CaptureCurrentCharacter(System.Action<bool, string> resultCallback)
        {
            if (_currentCharacterIndex == 0)
            {
                if (resultCallback != null)
                {
                    resultCallback(false, "-1 Index");
                }
                return;
            }

            //현재 회전값을 얻어온다.
            Quaternion currentRotate = _characterObject.Value.CurrentRotate;

            //사진 찍기 값으로 Character 조정
            _characterObjectParent.localScale = _captureCharacterScale;
            _characterObjectParent.localPosition = _captureCharacterPosition;

            //Origine Value
            _characterObject.Value.CurrentRotate = Quaternion.identity;
            // The capture completes through the callback, so the avatar stays in capture pose
            // until it runs; currentRotate is held by the closure for the restore.
            CaptureScreenShotUtility.CaptureScreenShotLocalCharacter(_currentCharacterIndex, TextureFormat.ARGB32, (bool isSucc, string errorMsg) =>
            {
                _characterObjectParent.localScale = _characterObjectParentOrigineScale;
                _characterObjectParent.localPosition = _characterObjectParentOriginePosition;

                _characterObject.Value.CurrentRotate = currentRotate;

                if (resultCallback != null)
                {
                    resultCallback(isSucc, errorMsg);
                }
            });
        }

        /// <summary>
        /// The leaderboard step and the capture run independently, so the score is raised even if
        /// the capture later fails.
        /// </summary>
        void CaptureCharacter()
        {
            if (_currentCharacterIndex == 0)
            {
                return;
            }

            if (LoginUtility.IsLogin)
            {
                // The score is read asynchronously and written back plus one; a stored 4 becomes
                // 5.
                SocialToolUtility.LoadScore(LeaderboardType.CreateCharacter, (long count) =>
                {
                    //적용값 획득
                    long updateValue = count + 1;
                    SocialToolUtility.UpdateLeaderBoard(LeaderboardType.CreateCharacter, updateValue);
                });
            }

            // On success InsertCharacter must read parts, gender and motion from _characterObject
            // before SetEnable(false) below releases it.
            CaptureCurrentCharacter((bool isSucc, string errorMsg) =>
            {
                if (isSucc)
                {
                    //데이터 저장
                    OffLineDataManager.Instance.CharacterInfo.InsertCharacter(_currentCharacterIndex, _characterObject.Value.CurrentGender, _characterObject.Value.CurrentPartsIndexList, _characterObject.Value.AnimationIndex);
                    OffLineDataManager.Instance.CharacterInfo.LoadCharacterThumbnail(_currentCharacterIndex);
                    OffLineDataManager.Instance.SaveCharacterInfoData();
                    LocalCharacter localCharacter = OffLineDataManager.Instance.CharacterInfo.GetCharacterInfo(_currentCharacterIndex);
                    if(localCharacter != null)
                    {
                        // After this call the avatar is released and the index is 0, so AddAvatar
                        // takes its values from the stored localCharacter.
                        SetEnable(false);
                        DecorationObjectListController.Instance.AddAvatar(localCharacter.Gender, false, localCharacter.PartsList, localCharacter.MotionIndex);
                        MainIconUI.Instance.SetMainIcon(MainViewType.Decoration);
                        BottomIconScrollController.Instance.AppearAction();
                    }
                } else
                {
                    //messagebox!
                    MessageBoxUtility.MessageBoxConfirm(errorMsg);
                }

                // This step and the thumbnail close run on both success and failure.
                DecorationUIGroup.Instance.SetEnable(true);
                ThumbnailUI.Instance.OnClickClose();
            });
        }

        /// <summary>
        /// Enabling only shows the background and parent and loads no avatar. Disabling releases
        /// the avatar, clears the index and hides the rotate UI.
        /// </summary>
        public void SetEnable(bool enable)
        {
            _bg.gameObject.SetActive(enable);
            _characterObjectParent.gameObject.SetActive(enable);

            if (enable == false)
            {
                ReleaseCharacterObject();
                _currentCharacterIndex = 0;

                _decorationCharacterRotateUI.SetCharacterRotateUI(false);
            }
        }

        /// <summary>
        /// partsList is read only when isDefaultParts is false. The avatar is parented under
        /// _characterObjectParent one frame later, so during this frame it is active but not yet
        /// under that parent.
        /// </summary>
        public void SetCharacterDecoration(int characterIndex, Gender gender, bool isDefaultParts, List<int> partsList = null, int motionIndex = 0)
        {
            SetEnable(true);
            // SetEnable(true) does not release, so this line frees any avatar that was loaded
            // before.
            ReleaseCharacterObject();
            _currentCharacterIndex = characterIndex;
            
            var newCharacter = DontDestroyOnLoadObject<AvatarManager>.Instance.GetAvatar(gender);
            if (isDefaultParts)
            {
                newCharacter.Value.SetDefaultPartsAll();
            }
            else
            {
                newCharacter.Value.EquipPartsList(partsList);
            }

            newCharacter.Value.EnableDragComponent(false);
            newCharacter.Value.gameObject.SetActive(true);
            newCharacter.Value.SetAnimation(motionIndex);
            
            // The rotate UI reads this avatar's current rotation to place its slider.
            _decorationCharacterRotateUI.SetCharacterRotateUI(true, newCharacter.Value);
            _characterObject = newCharacter;
            
            CommonUtility.Invoke(() =>
            {
                newCharacter.Value.SetParent(_characterObjectParent, Vector3.zero, 0.0f, 1.0f);
            }, InvokeDelayType.NextFrame);
        }

        /// <summary>
        /// Expects a loaded character, because _characterObject is used directly here.
        /// </summary>
        public void EquipParts(int partsIndex)
        {
            _characterObject.Value.EquipParts(partsIndex);
        }

        /// <summary>
        /// Returns false when nothing is loaded or the pooled avatar object has been destroyed.
        /// </summary>
        public bool IsEquipParts(int partsIndex)
        {
            if(_characterObject != null && _characterObject.Value)
            {
                return _characterObject.Value.IsEquipParts(partsIndex);
            }

            return false;
        }

        public void RemoveParts(int partsIndex)
        {
            if(_characterObject != null && _characterObject.Value)
            {
                _characterObject.Value.RemoveParts(partsIndex);
            }
        }

        /// <summary>
        /// Parts.Set is handled by removing the set parts; any other slot is reset to its default
        /// part.
        /// </summary>
        public void SetDefaultParts(Parts parts)
        {
            if (_characterObject != null && _characterObject.Value)
            {
                if (parts == Parts.Set)
                {
                    _characterObject.Value.RemoveSetParts();
                }
                else
                {
                    _characterObject.Value.SetDefaultParts(parts);
                }
            }
        }

        /// <summary>
        /// Skips the ad when IsADSkip is true. Otherwise AdCount grows by SaveIncreaseCount on each
        /// save, and an ad is shown once AdCount reaches ViewADCount. Example: increase 1, view 3,
        /// count 2 gives 3, which is at least 3, so the ad is shown.
        /// </summary>
        public void SaveCharacter()
        {
            //결제 상태에서는 ADSkip 필요 없음
            if (OffLineDataManager.Instance.PurchaseInfo.IsADSkip)
            {
                CaptureCharacter();
                return;
            }


            LocalUserInfoData localUserInfo = OffLineDataManager.Instance.UserInfo;
            // The ad settings depend on the user's TestType. With no settings the save captures at
            // once and leaves AdCount unchanged.
            IntersstitialAdCSVData intersstitialAdInfo = IntersstitialAdUtility.GetInterstitialADInfo(localUserInfo.TestType);

            if (intersstitialAdInfo != null)
            {
                int increaseCount = intersstitialAdInfo.SaveIncreaseCount;
                int viewAdCount = intersstitialAdInfo.ViewADCount;

                localUserInfo.AdCount += increaseCount;

                if (localUserInfo.AdCount >= viewAdCount)
                {
                    // The capture runs only in the success callback. On failure the thumbnail UI
                    // closes, a message appears, and the raised AdCount is kept but not saved
                    // here.
                    ADUtility.ShowInterstitialAD(() =>
                    {
                        CaptureCharacter();

                        //data save
                        localUserInfo.AdCount -= viewAdCount;
                        OffLineDataManager.Instance.SaveUserInfoData();
                    }, (string errorMsg) =>
                    {
                        ThumbnailUI.Instance.OnClickClose();

                        MessageBoxUtility.MessageBoxConfirm(errorMsg);
                    });
                }
                else
                {
                    CaptureCharacter();

                    //data save
                    OffLineDataManager.Instance.SaveUserInfoData();
                }
            }
            else
            {
                CaptureCharacter();
            }
        }

        /// <summary>
        /// Keeps the same character index but swaps the avatar for the other gender with default
        /// parts, so the parts that were equipped are not carried over.
        /// </summary>
        public void ChangeGender()
        {
            Gender newGender = _characterObject.Value.CurrentGender == Gender.Male ? Gender.Female : Gender.Male;
            ReleaseCharacterObject();
            SetCharacterDecoration(_currentCharacterIndex, newGender, true);
            ThumbnailUI.Instance.SetThumbnailUI(ThumbnailType.Parts, newGender, Parts.None);
        }

        /// <summary>
        /// Resets parts, motion 0 and rotation to identity, then rebinds the rotate UI so the
        /// slider matches the reset rotation.
        /// </summary>
        public void InitParts()
        {
            if (_characterObject != null && _characterObject.Value)
            {
                _characterObject.Value.SetDefaultPartsAll();
                _characterObject.Value.SetAnimation(0);
                _characterObject.Value.CurrentRotate = Quaternion.identity;
                _decorationCharacterRotateUI.SetCharacterRotateUI(true, _characterObject.Value);
            }
        }

        public void ChangeMotion(int motionIndex)
        {
            if (_characterObject != null && _characterObject.Value)
            {
                _characterObject.Value.SetAnimation(motionIndex);
            }
        }

        /// <summary>
        /// Returns motion 0 when no character is loaded.
        /// </summary>
        public int GetCurrentMotionIndex()
        {
            if (_characterObject != null && _characterObject.Value)
            {
                return _characterObject.Value.AnimationIndex;
            }

            return 0;
        }

        /// <summary>
        /// Expects a loaded character, because _characterObject is used directly here.
        /// </summary>
        public Gender GetCurrentGender()
        {
            return _characterObject.Value.CurrentGender;
        }

        /// <summary>
        /// Coroutine that loads a default-parts avatar under the next free index, waits 0.1
        /// seconds, captures it and stores it. The stored data is written whatever isSucc the
        /// capture returns.
        /// </summary>
        public IEnumerator DefaultCharacterCapture(Gender gender)
        {
            int nextCharacterIndex = OffLineDataManager.Instance.CharacterInfo.GetNextCharacterIndex();

            SetCharacterDecoration(nextCharacterIndex, gender, true);

            yield return WaitSecond.Get(0.1f);

            bool isCaptureCharacter = false;

            CaptureCurrentCharacter((bool isSucc, string errorMsg) =>
            {
                //데이터 저장
                OffLineDataManager.Instance.CharacterInfo.InsertCharacter(_currentCharacterIndex, _characterObject.Value.CurrentGender, _characterObject.Value.CurrentPartsIndexList, _characterObject.Value.AnimationIndex);
                OffLineDataManager.Instance.CharacterInfo.LoadCharacterThumbnail(_currentCharacterIndex);
                OffLineDataManager.Instance.SaveCharacterInfoData();

                isCaptureCharacter = true;
            });

            // Yields once per frame until the capture callback sets the flag, so the coroutine
            // ends only after that callback runs.
            while(isCaptureCharacter == false)
            {
                yield return null;
            }
        }
    }
}
