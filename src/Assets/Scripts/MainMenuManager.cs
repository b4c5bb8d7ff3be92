/*
 * Runs the main menu. It switches among seven panels so only one is shown, displays the saved gem
 * total, plays menu sounds, and hands purchases and scene changes to other objects found by name.
 * Start finds Unlock Manager before showing the main panel, because ShowPanelMain calls into it.
 * Saved preferences set the mute state and decide whether the No Ads button stays. Starting a game
 * goes to the help panel on first play; after that it fades to the game scene through
 * LevelChanger.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class MainMenuManager : MonoBehaviour
{
    [SerializeField] private GameObject panelMain;
    [SerializeField] private GameObject panelTeamColour;
    [SerializeField] private GameObject panelCustomise;
    [SerializeField] private GameObject panelOptions;
    [SerializeField] private GameObject panelHelp;
    [SerializeField] private GameObject panelWoolColour;
    [SerializeField] private GameObject panelHeadColour;

    [SerializeField] private GameObject firstButtonMain;
    [SerializeField] private GameObject firstButtonTeamColour;
    [SerializeField] private GameObject firstButtonCustomise;
    [SerializeField] private GameObject firstButtonWoolColour;
    [SerializeField] private GameObject firstButtonHeadColour;

    [SerializeField] private AudioClip audioError;
    [SerializeField] private AudioClip audioUnlock;

    [SerializeField] private TextMeshProUGUI labelTotalGems;

    private UnlockManager unlockManager;

    // Start is called before the first frame update
    void Start()
    {
        unlockManager = GameObject.Find("Unlock Manager").GetComponent<UnlockManager>();
        ShowPanelMain();
        UpdateTotalGems();

        // The ad manager is optional, and the banner is shown only when an object with that name
        // exists.
        if(GameObject.Find("Unity Ad Manager") != null)
        {
            GameObject.Find("Unity Ad Manager").GetComponent<UnityBannerAd>().ShowBanner();
        }


        // GetInt returns 0 for a missing key, so audio plays until MuteAudio is saved as 1.
        AudioListener.pause = PlayerPrefs.GetInt("MuteAudio") == 1;

        if(PlayerPrefs.GetInt("NoAds") == 1)
        {
            // Find only returns active objects, so the button must be active at Start for this to
            // work.
            GameObject.Find("Button No Ads").SetActive(false);
        }

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))  // Backbutton or escape reset to ShowPanelMain
        {
            ShowPanelMain();
        }
    }

    private void HideAllPanels()
    {
        // Each Show method calls this first, leaving only the one panel it then enables.
        panelMain.SetActive(false);
        panelTeamColour.SetActive(false);
        panelCustomise.SetActive(false);
        panelOptions.SetActive(false);
        panelHelp.SetActive(false);
        panelWoolColour.SetActive(false);
        panelHeadColour.SetActive(false);
    }

    public void ShowPanelMain()
    {
        HideAllPanels();
        panelMain.SetActive(true);
        // ResetHat runs before UpdateHat here, while ShowPanelCustomise calls UpdateHat alone.
        unlockManager.ResetHat();
        unlockManager.UpdateHat();
    }

    public void ShowPanelTeamColours()
    {
        HideAllPanels();
        panelTeamColour.SetActive(true);
    }

    public void ShowPanelCustomise()
    {
        HideAllPanels();
        panelCustomise.SetActive(true);
        unlockManager.UpdateHat();
    }

    public void ShowPanelOptions()
    {
        HideAllPanels();
        panelOptions.SetActive(true);
    }

    public void ShowPanelHelp()
    {
        HideAllPanels();
        panelHelp.SetActive(true);
    }

    public void ShowPanelWoolColour()
    {
        HideAllPanels();
        panelWoolColour.SetActive(true);
    }

    public void ShowPanelHeadColour()
    {
        HideAllPanels();
        panelHeadColour.SetActive(true);
    }

    // See UIManager for notes on how this works
    private IEnumerator ActivateButton(GameObject button)
    {
        yield return null;
        float delay = 0.1f;
        yield return new WaitForSeconds(delay);
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(button);
        button.GetComponent<UnityEngine.UI.Button>().Select();
    }

    public void UpdateTotalGems()
    {
        // The total is padded to at least four digits: 7 gems shows as 0007 and 12345 shows as
        // 12345.
        labelTotalGems.text = string.Format("{0:0000}", PlayerPrefs.GetInt("Gems"));
    }

   public void PlayAudioUnlock()
    {
        // This needs an AudioSource on the same object, and PlayOneShot lets clips overlap.
        GetComponent<AudioSource>().PlayOneShot(audioUnlock);
    }

     public void PlayAudioError()
    {
        GetComponent<AudioSource>().PlayOneShot(audioError);
    }

    public void RemoveAds()
    {
        // This uses the same product id as UIManager.RemoveAds, and the purchase goes through the
        // Store Manager's UnityIAP.
        GameObject.Find("Store Manager").GetComponent<UnityIAP>().Buy("sheep_noads");
    }

    public void RestorePurchase()
    {
        GameObject.Find("Store Manager").GetComponent<UnityIAP>().RestorePurchase();
    }

    public void BeginGame()
    {
        // First time playing, show a tutorial screen
        if(PlayerPrefs.GetInt("SeenHelp") == 0)
        {
            // SeenHelp is 0 when it has never been saved, so the first press marks it and shows
            // help, and later presses fade to Game Scene.
            PlayerPrefs.SetInt("SeenHelp", 1);
            ShowPanelHelp();
        }
        else
        {
            GameObject.Find("Level Changer").GetComponent<LevelChanger>().FadeToLevel("Game Scene");
        }

    }
}
