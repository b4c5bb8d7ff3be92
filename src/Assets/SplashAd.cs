/*
 * Shows a splash screen with a store link. OpenAd opens the URL for the store held in the static
 * ActiveStore and then loads the scene named in NextSceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public enum Store {
    Google, Amazon, IOS
}

public class SplashAd : MonoBehaviour
{
    /// <summary>
    /// This field is static, so one setting is shared by all instances.
    /// </summary>
    public static Store ActiveStore = Store.Google;
    public string GoogleURL;
    public string AmazonURL;
    public string IOSURL;
    public static string NextSceneName = "Main Menu";

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void NextScene()
    {
        Application.LoadLevel(NextSceneName);
    }

    public void OpenAd()
    {
        // Any unmatched value falls back to the iOS URL.
        switch (ActiveStore)
        {
            case Store.Google:
                // Only the Google branch logs its URL.
                print(GoogleURL);
                Application.OpenURL(GoogleURL);
                break;
            case Store.Amazon:
                Application.OpenURL(AmazonURL);
                break;
            case Store.IOS:
                Application.OpenURL(IOSURL);
                break;
            default:
                Application.OpenURL(IOSURL);
                break;
        }

        // The scene advances whether or not a URL was opened.
        NextScene();
    }
}
