/*
 * Shakes a set of objects for a fixed time with a tween, by offsetting each one randomly from the
 * local position it had in Awake. When the tween ends, every object goes back to that stored
 * position.
 */
using UnityEngine;

namespace AS
{
    public class ShakeObject : CommonBehaviour
    {
        [Header("[Shake Object]")]
        [SerializeField] private ShakeObjectInfo[] _shakeObjectList;

        [Header("[Shake Distance(+,-)]")]
        [SerializeField] private float _shakeDistance;

        [Header("[Shake Animation Time]")]
        [SerializeField] private float _shakeMoveTime;

        private Vector3[] _originePos;
        private Vector3 _pos;

        private void Awake()
        {
            if (_shakeObjectList.Length > 0)
            {
                _originePos = new Vector3[_shakeObjectList.Length];
                for (int i = 0; i < _shakeObjectList.Length; ++i)
                {
                    _originePos[i] = _shakeObjectList[i].transform.localPosition;
                }
            }
        }

        public void StartShake()
        {
            LeanTween.value(this.gameObject, (value) =>
            {
                for (int i = 0; i < _shakeObjectList.Length; ++i)
                {
                    _pos.Set(Random.Range(_shakeDistance, -_shakeDistance), Random.Range(_shakeDistance, -_shakeDistance), 0);
                    // Each update gives every object a new random offset between -_shakeDistance
                    // and +_shakeDistance on x and y. UI objects get the offset multiplied by 100,
                    // so a distance of 0.1 moves them up to 10 units.
                    _shakeObjectList[i].transform.localPosition = _originePos[i] + _pos * (_shakeObjectList[i].isUI ? 100 : 1);
                }

            }, 0, 1f, _shakeMoveTime).setOnComplete(() =>
            {
                // Restoring the positions stored in Awake means a shake always ends at the
                // starting layout.
                for (int i = 0; i < _shakeObjectList.Length; ++i)
                {
                    _shakeObjectList[i].transform.localPosition = _originePos[i];
                }
            });
        }

        [System.Serializable]
        public class ShakeObjectInfo
        {
            public Transform transform;
            public bool isUI;
        }
    }
}
