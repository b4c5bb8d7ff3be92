using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.SceneManagement;

/// <summary>
/// One persistent ad manager: duplicates remove themselves, and the survivor lives across scenes.
/// </summary>
public class UnityAdManager : MonoBehaviour
{
    [SerializeField] private string gameId_IOS = "000";
    [SerializeField] private string gameId_Android = "000";
    [SerializeField] private bool testMode = true;
    [SerializeField] AppStore appStore;

    private string gameId;

    void Awake()
    {
        // Any copy that is not the object Find returns for this name destroys itself. Destroy is
        // deferred, so the rest of Awake still runs on that copy this frame.
        if (GameObject.Find("Unity Ad Manager"))
        {

            if (this.gameObject != GameObject.Find("Unity Ad Manager"))
            {
                Destroy(this.gameObject);
            }
        }

        // Any store other than GooglePlayStore uses the iOS id.
        gameId = (appStore == AppStore.GooglePlayStore) ? gameId_Android : gameId_IOS;

        // Keeps the manager's GameObject alive across scene loads.
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        // Initialize the Monetization service with the given Game ID and testMode settings      
        Monetization.Initialize(gameId, testMode);
    }

    // Call this public method when you want to get an ad shown.
    // The ad will be shown when it becomes ready. It can be already ready
    // when you call this function - then it will be shown right away.
    // If it takes a while for an ad to load, the game will show it later when it's ready.
    public void ShowAd()
    {
        // NoAds set to 1 stops interstitials; a missing key reads as 0, so ads are shown. Reward
        // ads are not gated.
        if (PlayerPrefs.GetInt("NoAds") == 1)
        {
            return;
        }

        StartCoroutine(ShowAdCoroutine());
    }

    IEnumerator ShowAdCoroutine()
    {
        // The Monetization service is single-threaded so the app needs to wait a frame
        // before proceeding.
        string placementId = "video";
        // Polls every 0.25 s with no timeout; the wait ends only if the manager is destroyed.
        while (!Monetization.IsReady(placementId))
        {
            yield return new WaitForSeconds(0.25f);
        }

        // The cast gives null for any other content type, and then nothing is shown.
        ShowAdPlacementContent ad = Monetization.GetPlacementContent(placementId) as ShowAdPlacementContent;

        if (ad != null)
        {
            ad.Show();
        }
    }

    // Call this public method when you want to get an ad shown.
    // The ad will be shown when it becomes ready. It can be already ready
    // when you call this function - then it will be shown right away.
    // If it takes a while for an ad to load, the game will show it later when it's ready.
    public void ShowRewardAd()
    {
        StartCoroutine(ShowRewardAdCoroutine());
    }

    IEnumerator ShowRewardAdCoroutine()
    {
        // The Monetization service is single-threaded so the app needs to wait a frame
        // before proceeding.
        string placementId = "rewardedVideo";
        // Checks every frame with no timeout.
        while (!Monetization.IsReady(placementId))
        {
            yield return null;
        }

        ShowAdPlacementContent ad = Monetization.GetPlacementContent(placementId) as ShowAdPlacementContent;

        if (ad != null)
        {
            ad.Show(AdCallbackHandler);
        }

    }

    void AdCallbackHandler(ShowResult result)
    {
        // Log message according to value of result
        switch (result)
        {
            // Only Finished grants a reward; skipped and failed views give nothing.
            case ShowResult.Failed:
                Debug.Log("Reward failed");
                break;

            case ShowResult.Finished:
                Debug.Log("Reward finished");
                GiveReward();
                break;
        }
    }

    public void GiveReward()
    {
        // A missing key reads as 0, so the first reward gives 1 credit.
        int credits = PlayerPrefs.GetInt("Credits");
        credits += 1;
        PlayerPrefs.SetInt("Credits", credits);

        if(SceneManager.GetActiveScene().name == "Main Menu")
        {
            
        }
        else if(SceneManager.GetActiveScene().name == "Customise Hamster Ball Colour")
        {
            
        }
        else if (SceneManager.GetActiveScene().name == "Game Scene")
        {
            // The spin flag is stored before the fade to the Wheel scene starts.
            PlayerPrefs.SetInt("CanSpin", 1);
            GameObject.Find("Level Changer").GetComponent<LevelChanger>().FadeToLevel("Wheel");
        }
        else if (SceneManager.GetActiveScene().name == "Wheel")
        {
            // Needs a Wheel Manager object in the Wheel scene.
            PlayerPrefs.SetInt("CanSpin", 1);
            GameObject.Find("Wheel Manager").GetComponent<WheelManager>().ShowPanelWheel();
            GameObject.Find("Wheel Manager").GetComponent<WheelManager>().UpdateSpinButton();
            GameObject.Find("Wheel Manager").GetComponent<WheelManager>().HideWait();
        }
    }
}
