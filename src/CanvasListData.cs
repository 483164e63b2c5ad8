/*
 * Plain data pair linking a UI camera type with one canvas scaler.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasListData  {

	public AS.UICameraType _cameraType;
    public CanvasScaler canvasScaler;
}
