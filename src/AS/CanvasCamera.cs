/*
 * Gives this object's Canvas the UI camera of its configured type from the CameraManager
 * singleton, and records the canvas with CanvaseDataUtility. When _isChangeCamera is set, the
 * canvas also follows the manager's popup-camera toggle: enabled switches it to PopUpUICamera, and
 * disabled returns it to _cameraType. It subscribes in Awake and unsubscribes in OnDestroy, so the
 * manager does not keep calling into a destroyed canvas.
 */
namespace AS
{
    using UnityEngine;

    public class CanvasCamera : CommonBehaviour
    {
        [Header("[Camera 변경에 따라 변경되는 Canvas]")]
        [SerializeField]
        private bool _isChangeCamera;

        [SerializeField]
        private UICameraType _cameraType;

        private Canvas _canvas;

        private void Awake()
        {
            _canvas = this.gameObject.GetComponent<Canvas>();
            this.SetCanvasCamera(_cameraType);

            CanvaseDataUtility.AddCanvasData(_cameraType, _canvas);

            if (_isChangeCamera)
            {
                if (DontDestroyOnLoadObject<CameraManager>.Instance)
                {
                    // Matches the manager's current popup state before subscribing, so a canvas
                    // created while the popup camera is on starts on it.
                    this.EnablePopUpCamera(DontDestroyOnLoadObject<CameraManager>.Instance.IsEnablePopupCamera);

                    DontDestroyOnLoadObject<CameraManager>.Instance.EnablePopUpCameraCallback += this.EnablePopUpCamera;
                }
            }
        }

        private void OnDestroy()
        {
            if (_isChangeCamera)
            {
                if (DontDestroyOnLoadObject<CameraManager>.Instance)
                {
                    DontDestroyOnLoadObject<CameraManager>.Instance.EnablePopUpCameraCallback -= this.EnablePopUpCamera;
                }
            }
        }

        private void SetCanvasCamera(UICameraType cameraType)
        {
            // Does nothing without a Canvas component or before the CameraManager exists, leaving
            // worldCamera unchanged.
            if (this._canvas && DontDestroyOnLoadObject<CameraManager>.Instance)
            {
                this._canvas.worldCamera = DontDestroyOnLoadObject<CameraManager>.Instance.GetCamera(cameraType);
            }
        }

        private void EnablePopUpCamera(bool enable)
        {
            var cameraType = enable ? UICameraType.PopUpUICamera : _cameraType;
            this.SetCanvasCamera(cameraType);
        }
    }
}
