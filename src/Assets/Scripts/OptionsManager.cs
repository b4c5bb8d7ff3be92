/*
 * Connects the options screen to PlayerPrefs: each toggle flips or cycles a stored setting,
 * applies it where needed, and refreshes the matching label. Start fills the labels from the
 * stored values so the screen matches the saved state when it opens.
 */
using UnityEngine;
using TMPro;

public class OptionsManager : MonoBehaviour {

    public TextMeshProUGUI labelAudio;
    public TextMeshProUGUI labelControls;
    public TextMeshProUGUI labelQuality;

    private string[] qualityNames;

	private void Start () {
        // Cached once; ToggleQuality uses its length to wrap and the label uses it for names.
        qualityNames = QualitySettings.names;
        UpdateAudioLabel();
        UpdateControlsLabel();
        UpdateQualityLabel();
    }
	
    private void Update () 
    {
		
	}

    public void ToggleAudio ()
    {
        if (PlayerPrefs.GetInt("MuteAudio") == 0)
        {
            PlayerPrefs.SetInt("MuteAudio", 1);
            // Pausing the AudioListener silences all game audio at once; the stored flag keeps the
            // choice for later sessions.
            AudioListener.pause = true;
        }
        else
        {
            PlayerPrefs.SetInt("MuteAudio", 0);
            AudioListener.pause = false;
        }

        UpdateAudioLabel();
    }

    private void UpdateAudioLabel ()
    {
        if (PlayerPrefs.GetInt("MuteAudio") == 0)
        {
            labelAudio.text = "ON";
        }
        else
        {
            labelAudio.text = "OFF";
        }
    }

    public void ToggleControls()
    {
        // Only values 0 and 1 are written here, so this menu switches between TOUCH and FOLLOW and
        // never selects KEYS.
        if (PlayerPrefs.GetInt("ControlMethod") == 0)
        {
            PlayerPrefs.SetInt("ControlMethod", 1);
        }
        else
        {
            PlayerPrefs.SetInt("ControlMethod", 0);
        }

        UpdateControlsLabel();
    }

    private void UpdateControlsLabel()
    {
        if (PlayerPrefs.GetInt("ControlMethod") == 0)
        {
            labelControls.text = "TOUCH";
        }
        else
        {
            labelControls.text = "FOLLOW";
        }
    }

    public void ToggleQuality()
    {
        int numQualities = qualityNames.Length;
        int currentQuality = QualitySettings.GetQualityLevel();
        currentQuality++;
        // Example: with six levels, a change from level 5 wraps around to level 0.
        if (currentQuality >= numQualities)
            currentQuality = 0;

        // The true argument also applies the expensive changes, such as anti-aliasing.
        QualitySettings.SetQualityLevel(currentQuality, true);
        // Records that the player chose a quality level by hand, alongside the level itself.
        PlayerPrefs.SetInt("CustomQuality", 1);
        PlayerPrefs.SetInt("QualityLevel", currentQuality);

        UpdateQualityLabel();
    }

    private void UpdateQualityLabel()
    {
        labelQuality.text = string.Format("{0}", qualityNames[QualitySettings.GetQualityLevel()].ToUpper());
    }
}
