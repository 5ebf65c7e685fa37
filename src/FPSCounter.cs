/*
 * Shows an averaged frame rate in the sibling Text, built from per-frame samples and refreshed
 * every frequency seconds of scaled time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FPSCounter : MonoBehaviour
{
    public int FramesPerSec { get; protected set; }

    private float timeleft;
    private float accum = 0;
    private int frames = 0;
    /// <summary>
    /// Seconds between display refreshes; timeleft starts at zero, so the first Update writes right
    /// away from a single frame.
    /// </summary>
    public float frequency = 0.5F;

    void Start()
    {
    }

    IEnumerator FPS()
    {
        for (; ; )
        {

            Debug.Log("Orin");
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;

            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            Debug.Log("Bexley");
            FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);

            GetComponent<Text>().text = FramesPerSec.ToString() + " fps";

            yield return null;
        }
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Adds this frame's rate times timeScale; a 0.02 s frame at scale 1 adds 50, so steady
        // 0.02 s frames show FPS - 50.00.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeleft <= 0f)
        {
            GetComponent<Text>().text = "FPS - " + (accum / frames).ToString("f2");
            timeleft = frequency;
            accum = 0.0F;
            frames = 0;
        }
    }

}
