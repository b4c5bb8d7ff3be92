/*
 * Initialises banner ads for the selected store and shows or hides a "banner" placement. Nothing
 * happens when the "NoAds" preference is 1, except that hiding is always allowed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityBannerAd : MonoBehaviour
{
    [SerializeField] private string gameId_IOS = "000";
    [SerializeField] private string gameId_Android = "000";
    [SerializeField] private bool testMode = true;
    [SerializeField] AppStore appStore;

    private string gameId;

    void Start()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so ads are on by default.
        if(PlayerPrefs.GetInt("NoAds") == 1)
        {
            return;
        }

        if(appStore == AppStore.GooglePlayStore)
        {
            gameId = gameId_Android;
        }
        else if(appStore == AppStore.IOS)
        {
            gameId = gameId_IOS;
        }
        else
        {
            // Stores other than Google Play and iOS use a fixed fallback id.
            gameId = "1111111";
        }

        Advertisement.Initialize(gameId, testMode);
    }

    public void ShowBanner()
    {
        if(PlayerPrefs.GetInt("NoAds") == 1)
        {
            return;
        }

        StartCoroutine(ShowBannerWhenReady());
    }

    IEnumerator ShowBannerWhenReady()
    {
        // Polls readiness every 0.5 s, with no limit on how long it waits.
        while(!Advertisement.IsReady("banner"))
        {
            yield return new WaitForSeconds(0.5f);
        }

        print("Banner ready");

        Advertisement.Banner.Show("banner");
    }

    public void HideBanner()
    {
        // Hiding skips the NoAds check.
        Advertisement.Banner.Hide();
    }
}
