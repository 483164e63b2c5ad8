using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvaseDataUtility
{
    /// <summary>
    /// Groups canvas scalers by camera type, cast to int. The dictionary is static, so it lasts
    /// across scenes until ClearCanvasData is called.
    /// </summary>
    private static Dictionary<int, List<CanvasScaler>> canvasDataDictionary = new Dictionary<int, List<CanvasScaler>>();

    /// <summary>
    /// Stores whatever GetComponent returns, so a canvas without a CanvasScaler adds a null entry
    /// that SetCanvasSetting then skips.
    /// </summary>
    static public void  AddCanvasData(AS.UICameraType cameraType, Canvas canvas)
    {
        if (CanvaseDataUtility.canvasDataDictionary.ContainsKey((int)cameraType))
        {
            List<CanvasScaler> canvasList = CanvaseDataUtility.canvasDataDictionary[(int)cameraType];
            canvasList.Add(canvas.GetComponent<CanvasScaler>());
        }
        else
        {
            CanvaseDataUtility.canvasDataDictionary.Add((int)cameraType, new List<CanvasScaler>());
            canvasDataDictionary[(int)cameraType].Add(canvas.GetComponent<CanvasScaler>());
        }
    }

    static public void ClearCanvasData()
    {
        CanvaseDataUtility.canvasDataDictionary.Clear();
    }

    /// <summary>
    /// Applies one match mode and width-or-height weight to every scaler registered for this camera
    /// type. An unknown type does nothing; a missing or destroyed scaler is skipped.
    /// </summary>
    static public void SetCanvasSetting(AS.UICameraType cameraType, float matchWidthOrHeight, CanvasScaler.ScreenMatchMode screenMatchMode)
    {
        if(CanvaseDataUtility.canvasDataDictionary.ContainsKey((int)cameraType))
        {
            var canvasList = CanvaseDataUtility.canvasDataDictionary[(int)cameraType];
            for(int i= 0; i < canvasList.Count; i++)
            {
                var canvasScaler = canvasList[i];
                if (canvasScaler == null)
                {
                    continue;
                }
                canvasScaler.screenMatchMode = screenMatchMode;
                canvasScaler.matchWidthOrHeight = matchWidthOrHeight;
            }
        }
    }
}
