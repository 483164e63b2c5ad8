using System.Collections;
using UnityEngine;

namespace AS
{
    /// <summary>
    /// 케릭터 이미지 변경
    /// </summary>
    public class CharacterChangeUI : CommonBehaviour
    {
        /// <summary>
        /// 케릭터 이미지 변경에 사용하는 이미지 리스트
        /// </summary>
        [Header("[케릭터 이미지 변경 연출]")]
        [SerializeField]
        private GameObject[] _characterImageList;
        /// <summary>
        /// 케릭터 이미지 변경에 사용하는 VFX
        /// </summary>
        [SerializeField]
        private ParticleSystem _characterChangeFlashEffectObject;
        /// <summary>
        /// VFX 재생 시간
        /// </summary>
        [SerializeField]
        private float _characterChangeTime = 2.0f;
        /// <summary>
        /// VFX 재생이 끝나고 다시 재생 될 때 까지 딜레이 시간
        /// </summary>
        [SerializeField]
        private float _characterChangeDelayTime = 2.0f;
        /// <summary>
        /// 케릭터 이미지 리스트의 현재 인덱스
        /// </summary>
        private int _currentCharacterSpriteIndex = -1;

        /// <summary>
        /// Picks one random image at start and shows only it. With an empty list, Random.Range
        /// returns 0, so the index becomes 0 even though nothing is shown.
        /// </summary>
        private void Awake()
        {
            int randomSpriteIndex = Random.Range(0, _characterImageList.Length);
            _currentCharacterSpriteIndex = randomSpriteIndex;

            for (int i = 0; i < _characterImageList.Length; i++)
            {
                _characterImageList[i].SetActive(randomSpriteIndex == i);
            }
        }

        private void OnEnable()
        {
            StartCoroutine(ChangeCharacterImage());
        }

        /// <summary>
        /// 케릭터 이미지 변경
        /// </summary>
        private IEnumerator ChangeCharacterImage()
        {
            // With no images there is nothing to swap to, so the coroutine ends before touching
            // the effect.
            if (_characterImageList.Length == 0)
            {
                yield break;
            }

            while (true)
            {
                _characterChangeFlashEffectObject.gameObject.SetActive(true);
                _characterChangeFlashEffectObject.Play();

                // The swap happens halfway through the flash, so the flash hides the moment one
                // image replaces another.
                yield return WaitSecond.Get(_characterChangeTime / 2.0f);

                // 케릭터 스프라이트의 개수가 1개 초과인 경우
                if (_characterImageList.Length > 1)
                {
                    int randomSpriteIndex = Random.Range(0, _characterImageList.Length);

                    // Redraws until the index differs from the current one, so every cycle visibly
                    // changes the image. This only ends because the list has more than one entry
                    // here.
                    while (randomSpriteIndex == _currentCharacterSpriteIndex)
                    {
                        randomSpriteIndex = Random.Range(0, _characterImageList.Length);
                    }

                    // Range check, because the index could fall outside the list if it was changed
                    // after Awake.
                    if (_currentCharacterSpriteIndex >= 0 && _currentCharacterSpriteIndex < _characterImageList.Length)
                    {
                        _characterImageList[_currentCharacterSpriteIndex].SetActive(false);
                    }

                    _currentCharacterSpriteIndex = randomSpriteIndex;
                }
                else // 케릭터 스프라이트의 개수가 1개 이하인 경우
                {
                    // With exactly one image, the same image is shown again every cycle.
                    _currentCharacterSpriteIndex = 0;
                }

                _characterImageList[_currentCharacterSpriteIndex].SetActive(true);

                yield return WaitSecond.Get(_characterChangeTime / 2.0f);

                _characterChangeFlashEffectObject.Stop();
                _characterChangeFlashEffectObject.gameObject.SetActive(false);

                // A full cycle lasts _characterChangeTime plus _characterChangeDelayTime, which is
                // 4 seconds with the defaults.
                yield return WaitSecond.Get(_characterChangeDelayTime);
            }
        }
    }
}
