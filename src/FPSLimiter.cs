using UnityEngine;

public class FPSLimiter : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // With vSync on, the targetFrameRate value is ignored on most platforms and the display
        // refresh sets the cap.
        QualitySettings.vSyncCount = 1;
        Application.targetFrameRate = 60;
    }
}
