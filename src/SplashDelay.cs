/*
 * Holds Awake in a busy loop until a stopwatch passes 2000 milliseconds, delaying the rest of
 * startup by about two seconds.
 */
using UnityEngine;
using System.Diagnostics;

public class SplashDelay : MonoBehaviour {

    void Awake()
    {
        var sw = new Stopwatch();
        sw.Start();

        while (sw.ElapsedMilliseconds < 2000)
        {
            for (int i = 0; i < 1000000; i++)
            {
                // Burning some CPU cycles 
            }           
        }

        sw.Stop();
        sw.Reset();
    }
}
