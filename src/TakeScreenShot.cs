/*
 * Pressing Space captures the screen area covered by rectTransformToSH into a new texture and
 * shows it on the renderer's material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TakeScreenShot : MonoBehaviour
{
    bool takeScreenShot;
    public RectTransform rectTransformToSH;
    public Renderer renderer;
    public Canvas canvas;

    Rect rect;
    Texture2D tex;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            StartCoroutine(CaptureScreen());
        }

    }

    IEnumerator CaptureScreen()
    {
        // Screen pixels can only be read after the frame finishes rendering.
        yield return new WaitForEndOfFrame();
        // Shifts the position back by half the size scaled by the canvas scale factor. For
        // example, a size of 100x50 at scale 2 gives a 200x100 rect starting 100,50 below-left of
        // the position.
        rect = new Rect((rectTransformToSH.position - new Vector3(rectTransformToSH.sizeDelta.x * 0.5f * canvas.scaleFactor, rectTransformToSH.sizeDelta.y * 0.5f * canvas.scaleFactor)), rectTransformToSH.sizeDelta * canvas.scaleFactor);
        Debug.LogError("rect is : " + rect);
        // Frees the previous capture: textures are not reclaimed by the garbage collector.
        Destroy(tex);
        tex = new Texture2D((int)rect.width, (int)rect.height);
        // Copies those screen pixels to the texture origin, and Apply uploads them.
        tex.ReadPixels(rect, 0, 0, true);
        tex.Apply();
        renderer.material.mainTexture = tex;
    }
}
