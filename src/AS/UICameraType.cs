/*
 * Names the cameras the UI can draw with, and the camera layers; Cameralayer.None is zero.
 */
namespace AS
{
    public enum UICameraType
    {
        DefaultCamera,
        ObjectCamera,
        UICamera,
        PopUpUICamera,
    }

    // Indexes CameraManager's layer name table.
    public enum Cameralayer
    {
        None,
        DefaultCameraLayer,
        PopUpCameraLayer,
    }
}
