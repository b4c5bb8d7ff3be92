/*
 * Drives the reward-wheel screen: it swaps between the wheel panel and the reward panel, passes
 * spin presses to the WheelOfFortune, and pays out the prize the wheel reports. The wheel calls
 * back into ShowPanelReward, ShowWait and GetRewardSprite. ClaimReward turns WonReward into gems
 * or a hat unlock in PlayerPrefs, then fades to "Game Scene". The claimed flag limits the payout
 * to once per instance.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;


[RequireComponent(typeof(AudioSource))]
public class WheelManager : MonoBehaviour {

	[SerializeField] private GameObject panelWheel;
	[SerializeField] private GameObject panelReward;
	[SerializeField] private GameObject firstButtonWheel;
	[SerializeField] private GameObject firstButtonReward;
	[SerializeField] private Image imageReward;
	[SerializeField] private AudioClip audioPrize;
	[SerializeField] private TextMeshProUGUI labelSpinButton;
	[SerializeField] private WheelOfFortune wheel;
	[SerializeField] private Image iconSpin;
	[SerializeField] private Sprite spriteWheel;
	[SerializeField] private Sprite spriteMovie;
	[SerializeField] private GameObject buttonSpin;
	[SerializeField] private GameObject buttonPass;
	[SerializeField] private GameObject labelWait;
	[SerializeField] private GameObject labelHelp;

	private bool claimed;

	void Start () {
		ShowPanelWheel();
		UpdateSpinButton();
	}

	void Update () {

	}

	private void HideAllPanels(){
		panelWheel.SetActive(false);
		panelReward.SetActive(false);
	}

	public void ShowPanelWheel(){
		HideAllPanels();
		panelWheel.SetActive(true);
		buttonSpin.SetActive(true);
		buttonPass.SetActive(true);
	}

	public void ShowPanelReward(Reward reward){
		HideAllPanels();
		panelReward.SetActive(true);
		Sprite rewardSprite = GetRewardSprite(reward);
		imageReward.sprite = rewardSprite;
		GetComponent<AudioSource>().PlayOneShot(audioPrize);
	}

	public void Spin(){
		buttonPass.SetActive(false);
		wheel.Spin();
		buttonSpin.SetActive(false);
		labelHelp.SetActive(false);
	}

	public void ReSpin(){
		// After a claim, a respin request does nothing, so WonReward cannot change once it has
		// been paid out.
		if(claimed){
			return;
		}
		ShowPanelWheel();
		wheel.ReSpin();
	}

	public void Pass(){
		wheel.LockWheel();
		FindObjectOfType<LevelChanger>().FadeToLevel("Game Scene");
	}

	public void ClaimReward(){
		if(claimed){
			return;
		}
		claimed = true;
		// Reward.NONE matches no case, so nothing is paid, but the scene still changes.
		switch(wheel.WonReward){
		case Reward.GEM5:
			AddGems(5);
			break;
		case Reward.GEM10:
			AddGems(10);
			break;
		case Reward.GEM25:
			AddGems(25);
			break;
		case Reward.GEM50:
			AddGems(50);
			break;
		case Reward.GEM100:
			AddGems(100);
			break;
		case Reward.HAT_PARTY_RED:
			UnlockHat(Hat.PARTY_RED);
			break;
		case Reward.HAT_PARTY_GREEN:
			UnlockHat(Hat.PARTY_GREEN);
			break;
		case Reward.HAT_PARTY_BLUE:
			UnlockHat(Hat.PARTY_BLUE);
			break;
		case Reward.HAT_CAP_RED:
			UnlockHat(Hat.CAP_RED);
			break;
		case Reward.HAT_CAP_GREEN:
			UnlockHat(Hat.CAP_GREEN);
			break;
		case Reward.HAT_CAP_BLUE:
			UnlockHat(Hat.CAP_BLUE);
			break;
		}
		GameObject.Find("Level Changer").GetComponent<LevelChanger>().FadeToLevel("Game Scene");
	}


	private void AddGems(int amount){
		int gemCount = PlayerPrefs.GetInt("Gems");
		gemCount += amount;
		PlayerPrefs.SetInt("Gems", gemCount);
	}

	private void UnlockHat(Hat hat){
		// Writes the same HatUnlocked key format that UnlockManager.IsHatUnlocked reads, e.g.
		// HatUnlocked12 for CAP_RED, without spending gems.
		PlayerPrefs.SetInt("HatUnlocked" + (int)hat, 1);
	}

	private IEnumerator ActivateButton(GameObject button){
		// Waits one frame and then 0.1 s before selecting. Clearing the selection first makes
		// setting the button a real change for the EventSystem.
		yield return null;
		float delay = 0.1f;
		yield return new WaitForSeconds(delay);
		EventSystem.current.SetSelectedGameObject(null);
		EventSystem.current.SetSelectedGameObject(button);
		button.GetComponent<Button>().Select();
	}

	public void UpdateSpinButton(){
		// A CanSpin value of 1 means an unpaid spin is available: the button says SPIN with the
		// wheel icon. Otherwise it says FREE SPIN with the movie icon, and the help label appears.
		bool canSpin = (PlayerPrefs.GetInt("CanSpin") == 1);
		string spinText = (canSpin) ? "SPIN" : "FREE SPIN";
		labelSpinButton.text = spinText;
		iconSpin.sprite = (canSpin) ? spriteWheel : spriteMovie;
		labelHelp.SetActive(!canSpin);
	}


	public Sprite GetRewardSprite(Reward reward){
		// The sprite path comes from the enum name, e.g. Reward.GEM5 loads Rewards/reward_gem5
		// from a Resources folder.
		return Resources.Load("Rewards/reward_" + reward.ToString().ToLower(), typeof(Sprite)) as Sprite;
	}

	public void ShowWait(){
		labelWait.SetActive(true);
		// Pass is shown again so the player can leave while the ad is pending.
		buttonPass.SetActive(true);
	}

	public void HideWait(){
		labelWait.SetActive(false);
	}


}
