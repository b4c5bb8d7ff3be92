/*
 * Checks the game's rules directly: ordinal place text, gem prices and unlocks, the prize wheel's
 * payout, race placing, the boost's gem check and how often interstitial ads appear. Most tests
 * first set PlayerPrefs values and then read results back from prefs, scene objects or the
 * captured console.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the jobs rest on
public class RuleTests : Play
{
    [Fact]
    public void OrdinalGivesTheSuffixOfThePlace()
    {
        // 1 and 21 end in "ST!", while 11 to 13 and 111 take "TH" despite their last digits.
        Assert.Equal("1ST!", UIManager.Ordinal(1));
        Assert.Equal("2ND", UIManager.Ordinal(2));
        Assert.Equal("3RD", UIManager.Ordinal(3));
        Assert.Equal("5TH", UIManager.Ordinal(5));
        Assert.Equal("11TH", UIManager.Ordinal(11));
        Assert.Equal("12TH", UIManager.Ordinal(12));
        Assert.Equal("13TH", UIManager.Ordinal(13));
        Assert.Equal("21ST!", UIManager.Ordinal(21));
        Assert.Equal("111TH", UIManager.Ordinal(111));
    }

    [Fact]
    public void PricesAffordabilityAndUnlocks()
    {
        // With 15 gems, index 3 is affordable for team, wool and head colours but not for a hat;
        // at 14, wool and head fail, so index 3 of those costs exactly 15.
        PlayerPrefs.SetInt("Gems", 15);
        Assert.True(UnlockManager.CanAffordTeamColour(3));
        Assert.True(UnlockManager.CanAffordWoolColour(3));
        Assert.True(UnlockManager.CanAffordHeadColour(3));
        Assert.False(UnlockManager.CanAffordHat(3));
        PlayerPrefs.SetInt("Gems", 14);
        Assert.False(UnlockManager.CanAffordWoolColour(3));
        Assert.False(UnlockManager.CanAffordHeadColour(3));
        PlayerPrefs.SetInt("Gems", 4);
        Assert.False(UnlockManager.CanAffordTeamColour(3));

        Assert.True(UnlockManager.IsTeamColourUnlocked(0));
        Assert.True(UnlockManager.IsHatUnlocked(0));
        Assert.False(UnlockManager.IsWoolColourUnlocked(1));
        UnlockManager.UnlockWoolColour(1);
        Assert.True(UnlockManager.IsWoolColourUnlocked(1));
        Assert.False(UnlockManager.IsHeadColourUnlocked(1));
        // Starting from 4 gems, unlocking wool colour 1 is expected to leave 0.
        Assert.Equal(0, Pref("Gems"));
        PlayerPrefs.SetInt("Gems", 30);
        UnlockManager.UnlockHat(2);
        // 30 minus 5 left means hat 2 costs 25.
        Assert.Equal(5, Pref("Gems"));
        Assert.True(UnlockManager.IsHatUnlocked(2));
        Assert.False(UnlockManager.IsHatUnlocked(3));
    }

    [Fact]
    public void TheWheelPaysTheSegmentAtItsFinalAngle()
    {
        PlayerPrefs.SetInt("CanSpin", 1);
        Start("Wheel");
        Transform wheel = GameObject.Find("Wheel").transform;
        Do("Wheel Manager.Spin");
        Wait(12);
        // Eight 45° segments: z = 100 gives 2.22, rounded to child 2; z = 350 gives 7.78, rounded
        // to 8, and % 8 wraps it to child 0.
        int segment = Mathf.RoundToInt(wheel.eulerAngles.z / 45) % 8;
        Assert.Equal(wheel.GetChild(segment).GetComponent<UnityEngine.UI.Image>().sprite, Find<UnityEngine.UI.Image>("Image Reward").sprite);
    }

    [Fact]
    public void PlacesGoByScoreWithCpusWithoutSheepCountingAsOne()
    {
        Game();
        Runner[] runners = Object.FindObjectsOfType<Runner>();
        Runner player = runners.First(r => r.Controllable);
        foreach (Runner r in runners)
            r.score = 0;
        GameManager game = Find<GameManager>("Game Manager");
        player.score = 1;
        // All other runners are on 0, so a score of 1 places fifth and 2 places first; one CPU on
        // 3 pushes 2 to second.
        Assert.Equal(5, game.CalculatePlace());
        player.score = 2;
        Assert.Equal(1, game.CalculatePlace());
        runners.First(r => !r.Controllable).score = 3;
        Assert.Equal(2, game.CalculatePlace());
    }

    [Fact]
    public void BoostIsRefusedBelowFiveGems()
    {
        PlayerPrefs.SetInt("Gems", 4);
        // With 4 gems the game screen shows no Boost text.
        Assert.DoesNotContain("Boost", Game());
        Do("Game Manager.Boost");
        Assert.Equal(4, Pref("Gems"));
        Assert.Null(GameObject.Find("Player").GetComponentInChildren<ParticleSystem>());
    }

    [Fact]
    public void InterstitialAdsComeFromTheThirdGameAtEvenOddsUnlessNoAds()
    {
        Game();
        UIManager ui = Find<UIManager>("UI Manager");
        int Ads(int totalGames, int noAds)
        {
            PlayerPrefs.SetInt("TotalGames", totalGames);
            PlayerPrefs.SetInt("NoAds", noAds);
            // Splitting on the marker gives one more piece than its count, so the difference of
            // two splits is the number of new ads.
            int before = Output.Split("Ad: showing video").Length;
            for (int i = 0; i < 40; i++)
            {
                ui.ShowGameOver(0, 0, 0, 2);
                Wait(0.3f);
            }
            return Output.Split("Ad: showing video").Length - before;
        }
        Assert.Equal(0, Ads(2, 0));
        // 40 game-overs at even odds average 20; 8 to 32 allows for chance.
        Assert.InRange(Ads(3, 0), 8, 32);
        Assert.Equal(0, Ads(3, 1));
    }
}
