/*
 * On the object tagged SlowDown. SlowDown(speed) runs the game at that speed for SlowDownInterval
 * seconds of real time, then at 1 again; IsBusy is true meanwhile.
 */
using UnityEngine;

public class SlowDownController : MonoBehaviour
{
    public float SlowDownInterval = 5;

    private bool Busy = false;
    private float StartTime;

    public bool IsBusy()
    {
        return Busy;
    }

    public void SlowDown(float Speed)
    {
        Busy = true;
        StartTime = Time.realtimeSinceStartup;
        Time.timeScale = Speed;
    }

    void Update()
    {
        if (Busy && Time.realtimeSinceStartup - StartTime >= SlowDownInterval)
        {
            Busy = false;
            Time.timeScale = 1;
        }
    }

    void OnDestroy()
    {
        Time.timeScale = 1;
    }
}
