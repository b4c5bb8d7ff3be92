// Stand-in for the ad service (Unity Monetization and Unity Ads): a plain one that prints what it shows.
using System;

namespace UnityEngine.Monetization
{
    public enum ShowResult { Finished, Skipped, Failed }

    public static class Monetization
    {
        static bool initialised;

        public static void Initialize(string gameId, bool testMode)
        {
            initialised = true;
            Debug.Log("Ads: initialised " + gameId + (testMode ? " in test mode" : ""));
        }

        /// <summary>
        /// Ready for every placement once initialised, unlike Unity's service, where readiness
        /// depends on the placement having loaded.
        /// </summary>
        public static bool IsReady(string placementId) => initialised;
        public static PlacementContent GetPlacementContent(string placementId) => new ShowAdPlacementContent(placementId);
    }

    public class PlacementContent
    {
        public readonly string placementId;
        public PlacementContent(string placementId) { this.placementId = placementId; }
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        public const float Length = 3f;

        public ShowAdPlacementContent(string placementId) : base(placementId) { }

        // The ad plays for Length seconds of game time, then reports Finished
        public void Show(Action<ShowResult> finished = null)
        {
            Debug.Log("Ad: showing " + placementId);
            Engine.After(null, Length, () =>
            {
                Debug.Log("Ad: finished " + placementId);
                finished?.Invoke(ShowResult.Finished);
            });
        }
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static bool initialised;

        public static void Initialize(string gameId, bool testMode) => initialised = true;
        public static bool IsReady(string placementId) => initialised;

        public static class Banner
        {
            public static void Show(string placementId) => Debug.Log("Banner: showing " + placementId);
            public static void Hide() => Debug.Log("Banner: hidden");
        }
    }
}
