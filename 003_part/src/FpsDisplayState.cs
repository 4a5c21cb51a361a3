/*
 * Counts frames in Update over real-time intervals of updateInterval seconds. While ShowFPS is on,
 * it draws the rate and Profiler memory figures in a colored label at the top right of the screen.
 */
using UnityEngine;  

public class FpsDisplayState : MonoBehaviour  
{  
    public bool  ShowFPS = false;  
    public float updateInterval = 0.1f;

    private float lastInterval;
    private int frames = 0;  
    private float fps;

    void Awake()  
    {  
    }  

    void Start()  
    {  
        lastInterval = Time.realtimeSinceStartup;  
        frames = 0;  
    }  

    void OnGUI()  
    {  
        if (ShowFPS == true)  
        {  
            if (fps > 30)  
            {  
                GUI.color = Color.green;  
            }  

            else  
            {  
                if (fps > 15)  
                {  
                    GUI.color = Color.yellow;  
                }  
                else  
                {  
                    GUI.color = Color.red;  
                }  
            }  

            // Integer division by 1024 twice truncates bytes to whole megabytes.
            string text = "FPS:" + fps.ToString("f0") + "\nTotalAllocated:"  
                 + (Profiler.GetTotalAllocatedMemory() / 1024 / 1024) + "MB\nTotalReserved:"  
                 + (Profiler.GetTotalReservedMemory() / 1024 / 1024) + "MB\nUnusedReserved:"  
                 + (Profiler.GetTotalUnusedReservedMemory() / 1024 / 1024) + "MB";  

            GUI.Label(new Rect(Screen.width - 200, 0, 200, 150), text);  
        }  
    }  

    void Update()  
    {  
        if (ShowFPS == true)  
        {  
            ++frames;  
            float timeNow = Time.realtimeSinceStartup;  
            // Example: 12 frames over 0.2 s since the last reset give 60 fps. lastInterval stays
            // put while ShowFPS is off, so the first value after turning it on spans the hidden
            // time.
            if (timeNow > lastInterval + updateInterval)  
            {  
                fps = frames / (timeNow - lastInterval);  
                frames = 0;  
                lastInterval = timeNow;  
            }  
        }  
    }  
} 
