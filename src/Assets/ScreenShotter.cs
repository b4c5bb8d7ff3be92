using UnityEngine;

public class ScreenShotter : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            TakeScreenshot();
        }
    }

    void TakeScreenshot()
    {
        // A random prefix from 0 to 9999998 names the file; a repeated number overwrites the
        // earlier shot.
        ScreenCapture.CaptureScreenshot(Random.Range(0, 9999999) + " Screenshot.png");
    }
}
