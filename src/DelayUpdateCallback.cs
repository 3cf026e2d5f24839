/*
 * Repeating countdown timer: each frame it subtracts the elapsed time, and once the count drops
 * below zero it invokes the callback. It then either stops if updateOnce is set or restarts at
 * maxUpdateTime.
 */
using UnityEngine;
using UnityEngine.Events;

public class DelayUpdateCallback : MonoBehaviour
{
    public bool needUpdate = true;
    public bool updateOnce;
    public float maxUpdateTime = 1f;
    public float currUpdateTime;

    public UnityEvent callback;

    private void Update()
    {
        if (needUpdate)
        {
            currUpdateTime -= Time.deltaTime;

            if(currUpdateTime < 0)
            {
                callback?.Invoke();

                if (updateOnce)
                {
                    needUpdate = false;
                    return;
                }

                StartUpdate();
            }
        }
    }

    public void StartUpdate()
    {
        // Only a finished countdown is reset, so calling this mid-count resumes the remaining time
        // instead of restarting it.
        if (currUpdateTime < 0)
        {
            currUpdateTime = maxUpdateTime;
        }
        needUpdate = true;
    }
}
