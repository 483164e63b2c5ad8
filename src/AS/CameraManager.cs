/*
 * Gives other code the scene's serialized cameras by UICameraType and maps Cameralayer values to
 * Unity layer names and indices through a fixed name table.
 */
using UnityEngine;
using System;

namespace AS
{
    public class CameraManager : DontDestroyOnLoadObject<CameraManager>
    {
        [SerializeField]
        [Header("[Default Camera]")]
        private Camera _defaultCamera;

        [SerializeField]
        [Header("[Object Camera]")]
        private Camera _objectCamera;

        [SerializeField]
        [Header("[UI Camera]")]
        private Camera _uiCamera;

        /// <summary>
        /// Indexed by the integer value of Cameralayer; slot 0 is empty, so the layer with value 0
        /// has no name and GetCameraLayerIndex returns 0 for it.
        /// </summary>
        private static string[]  CameraLayer = new string[] { string.Empty, "DefaultCameraLayer", "PopUpCameraLayer"};

        private static readonly float _baseScreenOrtho = 6.4f;

        public Action<bool> EnablePopUpCameraCallback;

        private bool _isBlur = false;

        public Camera DefaultUICamera
        {
            get {
                return _defaultCamera;
            }
        }

        public Camera PopUpUICamera
        {
            get
            {
                return _uiCamera;
            }
        }

        public bool IsEnablePopupCamera
        {
            get {
                return _isBlur;
            }
        }

        private void Start()
        {
            RefreshCameraSize();
        }

        public void RefreshCameraSize()
        {
        }

        public Camera GetCamera(UICameraType type)
        {
            switch (type)
            {
                case UICameraType.DefaultCamera:
                    return _defaultCamera;
                case UICameraType.ObjectCamera:
                    return _objectCamera;
                // UICamera and PopUpUICamera both resolve to _uiCamera, because the PopUpUICamera
                // property returns that field.
                case UICameraType.UICamera:
                    return _uiCamera;
                case UICameraType.PopUpUICamera:
                    return PopUpUICamera;
                default:
                    return null;
            }
        }

        public void SetBlur(bool enable)
        {
         
        }

        public string GetCameraLayerName(Cameralayer layer)
        {
            int index = (int)layer;

            // Values below 0 or past the table's three slots return null instead of throwing.
            if (index >= 0 && CameraLayer.Length > index)
                return CameraLayer[index];

            return null;
        }

        public int GetCameraLayerIndex(Cameralayer layer)
        {
            string name = GetCameraLayerName(layer);

            // Null or empty names yield 0; a name not defined in the project's layer settings
            // makes LayerMask.NameToLayer return -1.
            if(name != null && name.Length > 0)
                return LayerMask.NameToLayer(name);

            return 0;
        }
    }
}
