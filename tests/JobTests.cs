using System;
using System.IO;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// One test for each job of the game, from the example's scenes
public class JobTests : Play
{
    /// <summary>
    /// Each Start reloads the scene, but PlayerPrefs persist for the whole test, so the three
    /// splashes see what the earlier ones saved.
    /// </summary>
    [Fact]
    public void SplashFadesInThenGoesToTheMenuFirstAndToTheHouseAdAfter()
    {
        // The first splash of a fresh prefs file ends on the menu at 6.1 s, with the fade half
        // done at 1 s.
        Start("Splash");
        string fading = Wait(1);
        Assert.Contains("Fade: 0.5", fading);
        Assert.Contains("== Main Menu ==", Wait(5.1f));

        // The second splash in the same prefs file goes to the house ad.
        Start("Splash");
        Assert.Contains("== Splash Ad ==", Wait(6.1f));

        // NoAds skips the house ad and goes straight to the menu.
        PlayerPrefs.SetInt("NoAds", 1);
        Start("Splash");
        Assert.Contains("== Main Menu ==", Wait(6.1f));
    }

    [Fact]
    public void HouseAdPlaysItsVideoOpensTheStoreAndMovesOn()
    {
        Start("Splash Ad");
        Assert.Contains("Video (house_ad_video)", Wait(1));
        Assert.Contains("Playing Video", Output);
        // Opening the ad sends the store link and leaves for the menu at once.
        string menu = Do("Splash Ad.OpenAd");
        Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=com.example.sheep2", Output);
        Assert.Contains("== Main Menu ==", menu);

        Start("Splash Ad");
        // Left alone, the ad still shows at 4.9 s and has moved on by 5.1 s.
        Assert.Contains("== Splash Ad ==", Wait(4.9f));
        Assert.Contains("== Main Menu ==", Wait(0.2f));
    }

    [Fact]
    public void MainMenuOpensEachPanelAndShowsGemsMuteAndBanner()
    {
        PlayerPrefs.SetInt("Gems", 7);
        PlayerPrefs.SetInt("MuteAudio", 1);
        string main = Start("Main Menu");
        // Gems are padded to four digits: 7 shows as 0007.
        Assert.Contains("Label Gems: 0007", main);
        Assert.Contains("Button No Ads", main);
        // A saved MuteAudio pauses the listener as soon as the menu loads.
        Assert.True(AudioListener.pause);
        foreach (var (panel, title) in new[] { ("TeamColours", "TEAM COLOUR"), ("Customise", "CUSTOMISE"), ("Options", "OPTIONS"), ("Help", "HELP"), ("WoolColour", "WOOL COLOUR"), ("HeadColour", "HEAD COLOUR") })
        {
            string screen = Do("Main Menu Manager.ShowPanel" + panel);
            Assert.DoesNotContain("Panel Main Title", screen);
            Assert.Contains("Title: " + title, screen);
        }
        // Escape from the last panel opened brings back the main panel.
        Assert.Contains("Panel Main Title: SHEEP", Do("key Escape"));
        // The banner only shows after the menu has been up a while; 0.6 s more is enough here.
        Wait(0.6f);
        Assert.Contains("Banner: showing banner", Output);

        PlayerPrefs.SetInt("NoAds", 1);
        Assert.DoesNotContain("Button No Ads", Start("Main Menu"));
    }

    [Fact]
    public void ColoursAreBoughtWhenAffordableAndChosenWhenUnlocked()
    {
        PlayerPrefs.SetInt("Gems", 20);
        Start("Main Menu");
        AudioSource audio = Find<AudioSource>("Main Menu Manager");
        Do("Main Menu Manager.ShowPanelTeamColours");
        // The first click on a locked colour buys it: team colour 1 costs 5, so 20 becomes 15, and
        // only that lock goes.
        string bought = Do("Unlock Manager.SelectTeamColourClicked 1");
        Assert.Contains("Label Gems: 0015", bought);
        Assert.DoesNotContain("Lock Team 1", bought);
        Assert.Contains("Lock Team 2", bought);
        Assert.Equal("unlock", audio.lastOneShot.name);
        // A second click on an unlocked colour chooses it, saves it and moves on to Customise.
        Assert.Contains("Panel Customise Title", Do("Unlock Manager.SelectTeamColourClicked 1"));
        Assert.Equal(1, Pref("Team Colour"));

        // Wool colour 2 costs 15, so this takes the last 15 gems; the second click chooses it.
        Do("Unlock Manager.SelectWoolColourClicked 2");
        Do("Unlock Manager.SelectWoolColourClicked 2");
        Transform sheep = GameObject.Find("Sheep Avatar").transform;
        Assert.Equal(Find<UnlockManager>("Unlock Manager").WoolColours[2], sheep.GetChild(0).GetComponent<Renderer>().material.color);

        // With 0 gems the purchase is refused with the error sound, nothing is saved and the head
        // stays black.
        Assert.Contains("Label Gems: 0000", Do("Unlock Manager.SelectHeadColourClicked 1"));
        Assert.Equal("error", audio.lastOneShot.name);
        Assert.Equal(0, Pref("HeadColourUnlocked1"));
        Assert.Equal(Color.black, sheep.GetChild(1).GetComponent<Renderer>().material.color);
    }

    [Fact]
    public void HatsAreBrowsedRoundWornAndBought()
    {
        PlayerPrefs.SetInt("Gems", 25);
        PlayerPrefs.SetInt("Wool Colour", 1);
        Start("Main Menu");
        Do("Main Menu Manager.ShowPanelCustomise");
        // PreviousHat from hat 0 wraps round to the last hat, which is previewed on the head
        // although it is locked.
        string locked = Do("Unlock Manager.PreviousHat");
        Assert.Contains("Label Hat Cost: 25", locked);
        Assert.Contains("Label Choose Hat: UNLOCK", locked);
        Assert.Contains("Lock Hat", locked);
        Transform head = GameObject.Find("Sheep Avatar").transform.GetChild(1);
        Assert.Equal("deco_partyhat_blue", head.GetChild(0).name);

        // NextHat from the last hat wraps back to hat 0, which is free and has no model.
        string free = Do("Unlock Manager.NextHat");
        Assert.Contains("Label Choose Hat: CHOOSE", free);
        Assert.DoesNotContain("Lock Hat", free);
        Assert.Equal(0, head.childCount);

        Do("Unlock Manager.NextHat");
        Assert.Equal("deco_horns", head.GetChild(0).name);
        Do("Unlock Manager.NextHat");
        // Hat 2 is tinted with the chosen wool colour, here colour 1.
        Assert.Equal(Find<UnlockManager>("Unlock Manager").WoolColours[1], head.GetChild(0).GetComponent<Renderer>().material.color);
        Do("Unlock Manager.PreviousHat");
        // Choosing a locked hat buys it: hat 1 costs 25, so 25 gems become 0.
        Assert.Contains("Panel Main Title", Do("Unlock Manager.SelectHat"));
        Assert.Equal(1, Pref("Hat"));
        Assert.Equal(0, Pref("Gems"));
    }

    [Fact]
    public void OptionsToggleSoundControlsAndQuality()
    {
        Start("Main Menu");
        Do("Main Menu Manager.ShowPanelOptions");
        // Audio starts on, so the first toggle mutes it and saves MuteAudio.
        Assert.Contains("Label Audio: OFF", Do("Options Manager.ToggleAudio"));
        Assert.True(AudioListener.pause);
        Assert.Equal(1, Pref("MuteAudio"));
        Assert.Contains("Label Controls: FOLLOW", Do("Options Manager.ToggleControls"));
        Assert.Contains("Label Quality: LOW", Do("Options Manager.ToggleQuality"));
        Assert.Contains("Label Quality: MEDIUM", Do("Options Manager.ToggleQuality"));
        Assert.Contains("Label Quality: HIGH", Do("Options Manager.ToggleQuality"));

        // The control method chosen in Options carries into the game.
        Game();
        Assert.Equal(ControlMethod.FOLLOW, Find<Runner>("Player").Controls);
    }

    [Fact]
    public void BeginGameShowsHelpTheFirstTimeThenFadesToTheGame()
    {
        Start("Main Menu");
        // The first BeginGame only shows help; the second starts the fade.
        Assert.Contains("Panel Help Title: HELP", Do("Main Menu Manager.BeginGame"));
        Do("Main Menu Manager.BeginGame");
        // The fade keeps the menu up until past 0.9 s and reaches the game by 1.1 s.
        Assert.Contains("== Main Menu ==", Wait(0.9f));
        Assert.Contains("== Game Scene ==", Wait(0.2f));
    }

    [Fact]
    public void ARoundCountsDownWhileRunnersGatherSheep()
    {
        string start = Game();
        Assert.Contains("Label Time: 120 SECS", start);
        // The camera starts wide and has zoomed in below 45 by ten seconds in.
        Assert.True(Camera.main.fieldOfView > 80);
        GameObject player = GameObject.Find("Player");
        Assert.Contains(GameObject.FindGameObjectsWithTag("SpawnPointPlayer"), p => p.transform.position == player.transform.position);
        Runner[] cpus = UnityEngine.Object.FindObjectsOfType<Runner>().Where(r => !r.Controllable).ToArray();
        // The player and the cpus wear five different team colours between them.
        Assert.Equal(5, cpus.Select(r => r.TeamColour).Append(player.GetComponent<Runner>().TeamColour).Distinct().Count());

        Wait(10);
        Runner leader = cpus.OrderBy(r => r.score).Last();
        Assert.True(leader.score > 0);
        // Read 0.02 s after the ten seconds: 120 − 10 = 110.
        string playing = Wait(0.02f);
        Assert.Contains("Label Time: 110 SECS", playing);
        Assert.Contains("Label Place: ", playing);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Follower>());
        Assert.Contains(leader.name + " Score: ", playing);
        Assert.Equal(cpus[0].TeamColour, GameObject.Find("Indicator " + cpus[0].name).transform.GetChild(0).GetChild(0).GetComponent<Image>().color);
        Transform label = leader.transform.GetChild(0), camera = Camera.main.transform;
        // The score label faces the camera to within 0.1 of the direction to it.
        Assert.True((label.rotation * new Vector3(0, 0, 1) - (camera.position - label.position).normalized).magnitude < 0.1f);
        Assert.True(Camera.main.fieldOfView < 45);
        Assert.True(Math.Abs(camera.position.x - player.transform.position.x) < 0.1f);
        Assert.Contains(GameObject.FindGameObjectsWithTag("SeeThrough"), tree => tree.GetComponent<Renderer>().material.shader.name == "Transparent");

        // By now only the last ten seconds remain: the timer turns red and ticks.
        Wait(100);
        Assert.Equal(Color.red, Find<TextMeshProUGUI>("Label Time").color);
        Assert.Equal("countdown_tick", Find<AudioSource>("Sound Manager").lastOneShot.name);
    }

    [Fact]
    public void TouchFollowAndKeysMoveThePlayersSheepWhichGathersWhatItReaches()
    {
        Game();
        Transform player = GameObject.Find("Player").transform;
        float z = player.position.z;
        // A drag up the screen, held for 1 s, moves the sheep forward along z; "touch" with no
        // point releases.
        Do("touch 540 900");
        Do("touch 540 1400");
        Wait(1);
        Do("touch");
        Assert.True(player.position.z > z + 1);
        Wait(2);
        // Once settled, the camera trails 8 units behind the player on z.
        Assert.Equal(player.position.z - 8, Camera.main.transform.position.z, 0.1f);
        // A drag to the right turns the sheep to face 90°; the tap that follows, with no movement,
        // leaves that heading.
        Do("touch 540 900");
        Do("touch 800 900");
        Do("touch");
        Do("touch 540 900");
        Do("touch 540 900");
        Do("touch");
        Assert.Equal(90, player.eulerAngles.y, 1);

        // ControlMethod 1 steers by holding the mouse, 2 by the axes.
        PlayerPrefs.SetInt("ControlMethod", 1);
        Game();
        player = GameObject.Find("Player").transform;
        z = player.position.z;
        Do("mouse 540 1500");
        Wait(1);
        Do("mouse");
        Assert.True(player.position.z > z + 1);

        PlayerPrefs.SetInt("ControlMethod", 2);
        Game();
        player = GameObject.Find("Player").transform;
        float x = player.position.x;
        Do("axis 1 0");
        Wait(1);
        Do("axis 0 0");
        Assert.True(player.position.x > x + 1);
        Wait(2);
        // Standing on a ready follower with no master gathers it within 0.3 s.
        player.position = UnityEngine.Object.FindObjectsOfType<Follower>().First(f => f.Ready && f.Master == null).transform.position;
        Assert.DoesNotContain("Label Score: 0", Wait(0.3f));
    }

    [Fact]
    public void BoostCostsFiveGemsAndSpeedsTheSheepWithParticlesForAWhile()
    {
        PlayerPrefs.SetInt("Gems", 10);
        PlayerPrefs.SetInt("ControlMethod", 2);
        Assert.Contains("Boost", Game());
        // Boosting takes 5 of the 10 gems and hides the button, although 5 gems would pay for
        // another.
        Assert.DoesNotContain("Boost", Do("Game Manager.Boost"));
        Assert.Equal(5, Pref("Gems"));
        GameObject player = GameObject.Find("Player");
        Assert.Equal(1, player.GetComponentInChildren<ParticleSystem>().plays);
        Do("axis 0 1");
        float z = player.transform.position.z;
        Wait(2);
        // More than 22 units in 2 s, so over 11 units a second.
        Assert.True(player.transform.position.z - z > 22);
        Wait(7);
        // Nine seconds after the boost its particles have gone.
        Assert.Null(player.GetComponentInChildren<ParticleSystem>());
    }

    [Fact]
    public void PauseHelpHideUiAndEndTheRound()
    {
        Game();
        // Escape pauses, and Escape from the help panel goes back to play.
        Assert.Contains("Panel Menu Title: PAUSED", Do("key Escape"));
        Assert.True(GameManager.Paused);
        Assert.Contains("Panel Help Title: HELP", Do("UI Manager.ShowHelp"));
        Assert.Contains("Label Time", Do("key Escape"));
        Assert.False(GameManager.Paused);
        // F1 hides and shows the game UI.
        Assert.DoesNotContain("Label Time", Do("key F1"));
        Assert.Contains("Label Time", Do("key F1"));
        Assert.Contains("Panel Game Over Title: GAME OVER", Do("key Q"));
    }

    [Fact]
    public void GameOverShowsAndSavesTheResultsThenGoesToTheWheel()
    {
        PlayerPrefs.SetFloat("BestScore", 7);
        PlayerPrefs.SetFloat("TotalScore", 7);
        PlayerPrefs.SetInt("TotalGames", 1);
        Game();
        // A round lasts 120 s; half a second more lets the game over screen come up.
        string over = Wait(120.5f);
        Assert.Contains("Label Score Total: SCORE: 0", over);
        Assert.Contains("Label Score Best: BEST: 7", over);
        // Average of 7 and this game's 0 over 2 games is 3.5, shown as 3.
        Assert.Contains("Label Score Average: AVERAGE: 3", over);
        Assert.Contains("Label Place Final: YOU CAME 5TH", over);
        Assert.Contains("Button Again [selected]", over);
        Assert.Equal(2, Pref("TotalGames"));
        // Game over clears CanSpin, so the wheel that follows offers a free spin.
        Assert.Equal(0, Pref("CanSpin"));
        // Escape does nothing on game over.
        Assert.DoesNotContain("PAUSED", Do("key Escape"));

        Do("UI Manager.Again");
        Assert.Contains("Label Spin: FREE SPIN", Wait(1.1f));
    }

    /// <summary>
    /// Twelve seconds is enough for the wheel to stop.
    /// </summary>
    string Spin()
    {
        Do("Wheel Manager.Spin");
        return Wait(12);
    }

    [Fact]
    public void WheelSpinsToARewardThatIsClaimedOrPassed()
    {
        PlayerPrefs.SetInt("CanSpin", 1);
        Start("Wheel");
        WheelOfFortune wheel = Find<WheelOfFortune>("Wheel");
        string won = Spin();
        Assert.Contains("Panel Reward Title: YOU WON", won);
        Reward reward = wheel.WonReward;
        Assert.Contains("Image Reward (reward_" + reward.ToString().ToLower() + ")", won);
        Do("Wheel Manager.ClaimReward");
        // Reward names are GEM followed by the gem count, or a four-character prefix followed by a
        // Hat name.
        if (reward.ToString().StartsWith("GEM"))
            Assert.Equal(int.Parse(reward.ToString().Substring(3)), Pref("Gems"));
        else
            Assert.Equal(1, Pref("HatUnlocked" + (int)Enum.Parse<Hat>(reward.ToString().Substring(4))));
        Assert.Contains("== Game Scene ==", Wait(1.1f));

        Start("Wheel");
        Do("Wheel Manager.Pass");
        Assert.Contains("== Game Scene ==", Wait(1.1f));
    }

    [Fact]
    public void FreeSpinPlaysARewardVideoFirst()
    {
        Start("Main Menu");
        Do("Level Changer.FadeToLevel Wheel");
        string free = Wait(1.1f);
        Assert.Contains("Label Spin: FREE SPIN", free);
        // Without CanSpin the spin is free but needs a reward video first.
        Assert.Contains("Icon Spin (movie)", free);
        Assert.Contains("Label Wait: PLEASE WAIT", Do("Wheel Manager.Spin"));
        Assert.Contains("Ad: showing rewardedVideo", Output);
        // Once the video is done the button becomes an ordinary spin.
        Assert.Contains("Label Spin: SPIN", Wait(3.1f));
        Assert.Contains("Panel Reward Title", Spin());
        // ReSpin also goes through the video before the button reads SPIN again.
        Do("Wheel Manager.ReSpin");
        Assert.Contains("Label Spin: SPIN", Wait(3.1f));

        Game();
        // A reward ad during a game grants CanSpin and goes to the wheel.
        Do("Unity Ad Manager.ShowRewardAd");
        Assert.Contains("== Wheel ==", Wait(4.2f));
        Assert.Equal(1, Pref("CanSpin"));
    }

    // NoAds saved, Button No Ads gone and the banner hidden; or none of them
    void AssertNoAds(bool granted, string screen)
    {
        Assert.Equal(granted ? 1 : 0, Pref("NoAds"));
        Assert.Equal(!granted, screen.Contains("Button No Ads"));
        if (granted)
            Assert.Contains("Banner: hidden", Output);
    }

    [Fact]
    public void RemoveAdsIsSavedOnlyOncePaidOrOwned()
    {
        Start("Main Menu");
        AssertNoAds(false, Do("Main Menu Manager.RemoveAds"));
        Assert.Contains("OnPurchaseFailed(sheep_noads, PaymentDeclined)", Output);

        BillingStandIn.paid.Add("sheep_noads");
        AssertNoAds(true, Do("Main Menu Manager.RemoveAds"));

        // The product is still paid, so buying it again reports DuplicateTransaction and NoAds is
        // still granted.
        PlayerPrefs.SetInt("NoAds", 0);
        Game();
        Assert.Contains("Button No Ads", Do("key Q"));
        AssertNoAds(true, Do("UI Manager.RemoveAds"));
        Assert.Contains("DuplicateTransaction", Output);
    }

    [Fact]
    public void RestorePurchaseBringsBackAnOwnedNoAds()
    {
        Start("Main Menu");
        AssertNoAds(false, Do("Main Menu Manager.RestorePurchase"));
        // Restoring with nothing owned leaves NoAds unset.
        Assert.Contains("UnityIAP.RestorePurchase(True)", Output);

        BillingStandIn.owned.Add("sheep_noads");
        AssertNoAds(true, Do("Main Menu Manager.RestorePurchase"));
    }

    [Fact]
    public void SpaceWritesAScreenshot()
    {
        Game();
        Do("key Space");
        // "Screenshot: " is 12 characters, so what follows it is the file path.
        string file = Output.Split('\n').First(l => l.StartsWith("Screenshot: ")).Substring(12).Trim();
        Assert.EndsWith(" Screenshot.png", file);
        Assert.True(File.Exists(file));
        // The file is written outside the temp prefs, so it is deleted here.
        File.Delete(file);
    }

    [Fact]
    public void HelpersTurnReplayHighlightAndFocus()
    {
        Start("Main Menu");
        Transform turntable = GameObject.Find("Avatar Turntable").transform;
        float y = turntable.eulerAngles.y;
        Wait(1);
        // The turntable turns 60° a second; adding 360 before the modulo keeps a wrap past 360°
        // positive.
        Assert.Equal(60, (turntable.eulerAngles.y - y + 360) % 360, 1);

        // Hovering selects a button, and only one stays highlighted.
        Assert.Contains("Button Play [selected]", Do("Button Play.OnPointerEnter"));
        Assert.True(Find<Button>("Button Play").highlighted);
        Assert.Contains("Button Options [selected]", Do("Button Options.OnPointerEnter"));
        Assert.False(Find<Button>("Button Play").highlighted);

        PlayerPrefs.SetInt("Gems", 5);
        Game();
        Do("Game Manager.Boost");
        ParticleSystem particles = GameObject.Find("Player").GetComponentInChildren<ParticleSystem>();
        // Real time passes by Thread.Sleep before a short game step; the particles then show a
        // second play.
        Thread.Sleep(1100);
        Wait(0.02f);
        Assert.Equal(2, particles.plays);

        GameObject player = GameObject.Find("Player");
        Camera.main.gameObject.AddComponent<KeepObjectInFocus>().subjectToStayInFocus = player;
        Wait(0.02f);
        // KeepObjectInFocus writes the distance from the camera to its subject.
        Assert.Contains(Vector3.Distance(player.transform.position, Camera.main.transform.position).ToString(), Output);
    }
}
