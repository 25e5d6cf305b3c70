/*
 * Measures the seconds since StartTimer, updated each frame while running; after StopTimer,
 * GetTime keeps returning the last value.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
    float startTime;
    float time;
    bool isRunning;
    void Start()
    {
        StartTimer();
    }

    void Update()
    {
        if (!isRunning) return;
        // e.g. started at Time.time 3 and now at 10 gives 7.
        time = Time.time - startTime;
    }

    public float GetTime()
    {
        return time;
    }

    public void StartTimer()
    {
        isRunning = true;
        startTime = Time.time;
    }

    public void StopTimer()
    {
        isRunning = false;
    }
}
