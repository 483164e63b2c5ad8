/*
 * Scrolls a Text horizontally like a ticker when it is wider than this RectTransform's mask area.
 * On the first active frame a copy of the Text is made as a child. Both then move each frame by
 * speed times delta time, and each jumps to the far side once past a limit, so the two copies
 * chase each other with a gap. When the text fits, the copy is destroyed and the original returns
 * to x 0. A change in mask or text width resets both positions and copies the text into the copy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AS.UI
{
    public class TextScrollAnimation : MonoBehaviour
    {
        public enum DirectionType
        {
            Left,
            Right
        }

        [Tooltip("Pixel Per Second")]
        public float _moveSpeed = 100.0f;
        
        [Tooltip("Mask 사이즈 대비 여백 비율")]
        float _spacingRatio = 0.5f;

        public DirectionType direction;

        public Text _originObject;

        bool isCreateClone = false;

        float limitPositionX;
        Vector2 _resetPosition = Vector2.zero;

        RectTransform _currentRectTransform;

        [Space]
        Vector2 preMaskRectSize = Vector2.zero;
        Vector2 preTextRectSize = Vector2.zero;

        Text _originText;
        RectTransform _originTextRectTransform;

        private float Direction
        {
            get
            {
                // Left gives -1, so movement lowers x and the copies restart on the positive side.
                return (direction == DirectionType.Left) ? -1 : 1;
            }
        }

        void Start()
        {
            if (_currentRectTransform == null)
            {
                _currentRectTransform = GetComponent<RectTransform>();
            }

            if (_originText == null)
            {
                _originText = _originObject;
            }

            if (_originTextRectTransform == null)
            {
                _originTextRectTransform = _originObject.rectTransform;
            }
        }

        void Update()
        {
            if (!IsActiveAnimation())
            {
                return;
            }

            if (!isCreateClone)
            {
                CreateClone();
            }
    
            if (CheckChange())
            {
                // The copy's text is refreshed only when a width change is seen. The first active
                // frame always counts as one, because the stored sizes start at zero.
                _cloneText.text = _originText.text;
                ResetPosition();
                return;
            }

            float movePos = Time.deltaTime * _moveSpeed;
            movePos *= Direction;

            MoveRectTransform(_originTextRectTransform, movePos, _resetPosition, limitPositionX);
            MoveRectTransform(_cloneRectTransform, movePos, _resetPosition, limitPositionX);
        }

        #region [초록 Text Clone]
        GameObject _cloneObject;
        Text _cloneText;
        RectTransform _cloneRectTransform;

        bool IsActiveAnimation()
        {
            //마스크 사이즈보다 텍스트 길이가 작으면
            if (_currentRectTransform.rect.width > _originTextRectTransform.rect.width)
            {
                {
                    var pos = _originTextRectTransform.anchoredPosition;
                    pos.x = 0;
                    _originTextRectTransform.anchoredPosition = pos;
                }

                if (_cloneObject != null)
                {
                    Destroy(_cloneObject);
                    _cloneObject = null;
                    isCreateClone = false;
                }

                return false;
            }

            return true;
        }

        //초기화 or 텍스트 변경되었는지 체크
        bool CheckChange()
        {
            // Only one size is stored per call, so if both widths change the reset runs on two
            // frames in a row.
            if (preMaskRectSize.x != _currentRectTransform.rect.width)
            {
                preMaskRectSize = _currentRectTransform.rect.size;
                return true;
            }

            if (preTextRectSize.x != _originTextRectTransform.rect.width)
            {
                preTextRectSize = _originTextRectTransform.rect.size;
                return true;
            }

            return false;
        }

        private void CreateClone()
        {
            if (_cloneObject == null)
            {
                // Copies the original Text object, so the copy inherits its layout and current
                // text.
                _cloneObject = Instantiate(_originObject.gameObject);
                _cloneObject.transform.SetParent(transform, false);

                _cloneText = _cloneObject.GetComponent<Text>();

                //위치 정렬
                _cloneRectTransform = _cloneObject.GetComponent<RectTransform>();
                _cloneRectTransform.localPosition = _originTextRectTransform.localPosition;
                _cloneRectTransform.localRotation = _originTextRectTransform.localRotation;
                _cloneRectTransform.localScale = _originTextRectTransform.localScale;
            }

            ResetPosition();

            isCreateClone = true;
        }
        #endregion

        [ContextMenu("ResetPosition")]
        public void ResetPosition()
        {
            // Gap between the end of one copy and the start of the other, set to half the mask
            // width.
            var space =  _currentRectTransform.rect.width * _spacingRatio;

            //이동할 Width위치 지정
            limitPositionX = _originTextRectTransform.rect.width * _originTextRectTransform.localScale.x + space;

            //최초 위치 지정
            _resetPosition = _originTextRectTransform.anchoredPosition;
            // Worked case: mask 200, text 400, scale 1, Left gives space 100 and limit 500. The
            // original starts at 0 and the copy at +500. After about 5 s at 100 per second, the
            // original passes -500 and jumps to +500 while the copy reaches 0.
            _resetPosition.x = (_originTextRectTransform.rect.width * _originTextRectTransform.localScale.x + space) * -Direction;

            //원본 Text 위치 초기화
            var pos = _originTextRectTransform.anchoredPosition;
            pos.x = 0;
            _originTextRectTransform.anchoredPosition = pos;

            if (_cloneObject != null)
            {
                _cloneRectTransform.anchoredPosition = _resetPosition;
            }
        }

        void MoveRectTransform(RectTransform target, float addPosX, Vector2 resetPosition, float limitPositionX)
        {
            var pos = target.anchoredPosition;

            pos.x += addPosX;

            // Past the limit on either side the item restarts at the reset x, and any overshoot
            // beyond the limit is discarded.
            if (Mathf.Abs(pos.x) > limitPositionX)
            {
                pos.x = resetPosition.x;
            }

            target.anchoredPosition = pos;
        }
    }
}
