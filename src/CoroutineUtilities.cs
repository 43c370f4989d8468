/*
 * Coroutine helper that waits for delay seconds of unscaled real time, yielding each frame until
 * Time.realtimeSinceStartup passes the end time computed at start.
 */
using System.Collections;
using UnityEngine;

namespace QuavaRa
{
    public static class CoroutineUtilities
    {
        public static IEnumerator WaitForRealTime(float delay)
        {
            while (true)
            {
                float pauseEndTime = Time.realtimeSinceStartup + delay;
                while (Time.realtimeSinceStartup < pauseEndTime)
                {
                    yield return 0;
                }
                break;
            }
        }
    }
}
