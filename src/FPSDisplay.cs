/*
 * Smooths the unscaled frame time and writes it once a second to a Text as milliseconds and frames
 * per second. However, Awake destroys its own GameObject immediately, so as written no display
 * appears.
 */
using System.Collections;
using System.Collections.Generic;
using AS;
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : DontDestroyOnLoadObject<FPSDisplay>
{
    private float deltaTime = 0.0f;
    [SerializeField]
    private Text txt;

    protected override void Awake()
    {
        DestroyImmediate(gameObject);
        return;
    }

    private void OnEnable()
    {
        StartCoroutine(SetFPS());
    }

    void Update()
    {
        // Exponential average: each frame moves deltaTime 10% toward the latest frame time; for
        // example, starting from 0, a 0.016 s frame gives 0.0016.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    IEnumerator SetFPS()
    {
        while (true)
        {
            float msec = deltaTime * 1000.0f;
            float fps = 1.0f / deltaTime;

            if (txt)
            {
                txt.text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
            }

            yield return WaitSecond.Get(1.0f);
        }
    }
}
