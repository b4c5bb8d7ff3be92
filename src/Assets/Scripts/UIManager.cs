/*
 * Drives the in-game HUD and the menu, game-over and help panels, showing one panel at a time.
 * Game code pushes time, score and place into the labels. ShowGameOver fills in the results, moves
 * keyboard focus to its first button after a delay and may schedule an ad. The ad manager, store,
 * level changer and sound manager are reached through objects found by name. Again stores whether
 * first place was reached in CanSpin, then fades to the Wheel scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI labelTime;
    [SerializeField] private TextMeshProUGUI labelScore;
    [SerializeField] private TextMeshProUGUI labelPlace;

    [SerializeField] private GameObject panelGameUI;
    [SerializeField] private GameObject panelMenu;
    [SerializeField] private GameObject panelGameOver;
    [SerializeField] private GameObject panelHelp;

    [SerializeField] private TextMeshProUGUI labelScoreTotal;
    [SerializeField] private TextMeshProUGUI labelScoreBest;
    [SerializeField] private TextMeshProUGUI labelScoreAverage;
    [SerializeField] private TextMeshProUGUI labelPlaceFinal;
    [SerializeField] private TextMeshProUGUI labelNextScene;
    [SerializeField] private GameObject firstButtonMenu;
    [SerializeField] private GameObject firstButtonGameOver;
    [SerializeField] private GameObject buttonNoAds;

    private GameManager gameManager;
    private SoundManager soundManager;

    [SerializeField] private GameObject canvas;

    // Start is called before the first frame update
    void Start()
    {
        ShowGameUI();
        // SetTimeLeft and UpdatePlace use these references, so they rely on Start having run.
        gameManager = GameObject.Find("Game Manager").GetComponent<GameManager>();
        soundManager = GameObject.Find("Sound Manager").GetComponent<SoundManager>();

        if (PlayerPrefs.GetInt("Gems") < 5)
        {
            HideBoost();
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F1))  // Toggle UI
        {
            ToggleUI();
        }
    }

    private void ToggleUI()
    {
        canvas.SetActive(!canvas.activeSelf);
    }

    public void SetTimeLeft(int secondsLeft)
    {
        // At 10 seconds or less, each update plays a tick and turns the label red.
        if(secondsLeft <= 10)
        {
            soundManager.PlayCountdownTick();
            labelTime.color = Color.red;
        }

        string text = String.Format("{0} SECS", secondsLeft);
        labelTime.text = text;
    }

    public void UpdateScore(float score)
    {
        labelScore.text = score.ToString();
    }

    private void HideAllPanels()
    {
        panelGameUI.SetActive(false);
        panelMenu.SetActive(false);
        panelGameOver.SetActive(false);
        panelHelp.SetActive(false);
    }

    public void ShowMenu()
    {
        HideAllPanels();
        panelMenu.SetActive(true);
    }

    public void ShowGameUI()
    {
        HideAllPanels();
        panelGameUI.SetActive(true);
    }

    /// <summary>
    /// This stays 999 until ShowGameOver runs, so Again treats a game that never reached game over
    /// as not first place.
    /// </summary>
    int finishPlace = 999;

    public void ShowGameOver(float score, float best, float average, int place)
    {
        finishPlace = place;
        HideAllPanels();
        panelGameOver.SetActive(true);
        labelScoreTotal.text = string.Format("SCORE: {0}", score);
        labelScoreBest.text = string.Format("BEST: {0}", best);
        labelScoreAverage.text = string.Format("AVERAGE: {0}", average);
        labelPlaceFinal.text = string.Format("YOU CAME {0}", Ordinal(place));
        StartCoroutine(ActivateButton(firstButtonGameOver));

        // Show ad here, based on chance
        if (PlayerPrefs.GetInt("TotalGames") > 2 && UnityEngine.Random.Range(0, 2) == 0)
        {
            // Once more than two games have been played, Random.Range(0, 2) returns 0 or 1, so
            // there is a one in two chance of an ad 0.1 s later.
            Invoke("ShowAd", 0.1f);
        }

        if (PlayerPrefs.GetInt("NoAds") == 1)
        {
            buttonNoAds.SetActive(false);
        }
    }

    public void ShowHelp()
    {
        HideAllPanels();
        panelHelp.SetActive(true);
    }

    public void UpdatePlace()
    {
        // Ordinal marks first place with '!', and this swaps it for a space, so 1 shows as "1ST ".
        labelPlace.text = string.Format("{0}", Ordinal(gameManager.CalculatePlace()).Replace('!', ' '));
    }

    public void Again()
    {
        if(finishPlace == 1)
        {
            PlayerPrefs.SetInt("CanSpin", 1); // First place got to the top, can have another attempt at the wheel of fortune
        }
        else
        {
            PlayerPrefs.SetInt("CanSpin", 0); // Didn't get to first
        }

        GameObject.Find("Level Changer").GetComponent<LevelChanger>().FadeToLevel("Wheel");
    }

    // New approach to keyboard selection.
    // YES it's a hack but there is no good way available at time of writing
    // https://forum.unity.com/threads/set-ui-selection-from-code-tab.391014/
    private IEnumerator ActivateButton(GameObject button)
    {
        // The selection is set one frame plus 0.25 s after the panel appears. Clearing it first
        // matters because setting the object that is already selected is ignored, so the button
        // would not be treated as newly selected.
        yield return null;
        float delay = 0.25f;
        yield return new WaitForSeconds(delay);
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(button);
        button.GetComponent<Button>().Select();
    }

    public static string Ordinal(int number)
    {
        string suffix = String.Empty;

        int ones = number % 10;
        // tens is the second-to-last digit, found with decimal division: 112 gives 11.2, which
        // floors to 11, so tens is 1.
        int tens = (int)Math.Floor(number / 10M) % 10;

        // Numbers ending in 11 to 13 of each hundred take TH; otherwise the last digit decides, so
        // 21 gives 21ST!, 22 gives 22ND and 25 gives 25TH.
        if (tens == 1)
        {
            suffix = "th";
        }
        else
        {
            switch (ones)
            {
                case 1:
                    suffix = "st!";
                    break;

                case 2:
                    suffix = "nd";
                    break;

                case 3:
                    suffix = "rd";
                    break;

                default:
                    suffix = "th";
                    break;
            }
        }
        return String.Format("{0}{1}", number, suffix.ToUpper());
    }

    public void ShowAd()
    {
        if (GameObject.Find("Unity Ad Manager") != null)
        {
            // Nothing happens when there is no ad manager in the scene.
            GameObject.Find("Unity Ad Manager").GetComponent<UnityAdManager>().ShowAd();
        }
    }

    public void HideBoost()
    {
        // Find skips inactive objects, so this works only while Boost is still active.
        GameObject.Find("Boost").SetActive(false);
    }

    public void RemoveAds()
    {
        GameObject.Find("Store Manager").GetComponent<UnityIAP>().Buy("sheep_noads");
    }
}
