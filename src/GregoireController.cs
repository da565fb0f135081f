/*
 * Feeds the SubtitilesManager on the same object a timeline tick roughly every tenth of a second
 * of scaled time, starting as soon as the object wakes.
 */
using UnityEngine;

public class GregoireController : MonoBehaviour
{
    float timePassed;
    SubtitilesManager subtitlesManager;
    
    void Awake()
    {
        subtitlesManager = GetComponent<SubtitilesManager>();
        timePassed = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (timePassed >= 0)
        {
            timePassed += Time.deltaTime;

            // Passes the chunk just accumulated, a little over 0.1, then restarts the count from
            // zero.
            if (timePassed > 0.1f)
            {
                subtitlesManager.UpdateTimeline(timePassed);
                timePassed = 0;
            }
        }
    }
}
