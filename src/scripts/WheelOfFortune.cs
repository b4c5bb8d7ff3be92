/*
 * Spins an eight-segment prize wheel notch by notch and reports which segment it stops on. Start
 * fills eight slots with random picks from possibleRewards and shows their sprites through
 * WheelManager. Spin starts the Spinning coroutine when a spin is available in PlayerPrefs, and
 * otherwise shows an ad. One second after the wheel stops, GiveReward sets WonReward and opens the
 * reward panel. coroutineAllowed blocks overlapping spins and stays false after a spin until
 * ReSpin sets it back.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class WheelOfFortune : MonoBehaviour {
	
	[SerializeField] private float notchDurationStart = .1f;
	[SerializeField] private float  notchDurationEnd = .4f;
	[SerializeField] private int spinLengthMin = 20;
	[SerializeField] private int spinLengthMax = 30;
	[SerializeField] private float rotateAmount = 6.125f;
	[SerializeField] private Transform wheelTransform;
	[SerializeField] private AudioClip audioTick;
	[SerializeField] private Reward[] possibleRewards;
	private Reward[] rewards;

	[SerializeField] private Image[] rewardImages;

	private int randomValue;
	private float timeInterval;
	private int finalAngle;
	private bool coroutineAllowed = true;
	private int winSegment = -99;
	private AudioSource audioSource;
	private WheelManager wheelManager;

	public Reward WonReward;

	void Start () {
		if(wheelTransform == null){
			wheelTransform = transform;
		}
		wheelManager = GameObject.Find("Wheel Manager").GetComponent<WheelManager>();
		audioSource = GetComponent<AudioSource>();
		//Fill a list with the possible rewards
		AssignRewards();
		SetRewardImages();
	}

	private void AssignRewards(){
		rewards = new Reward[8];
		for (int i = 0; i < rewards.Length; i++) {
			// Picks are independent, so the same reward can fill several slots. Slot i pairs with
			// rewardImages[i] and with the segment index computed in Spinning.
			rewards[i] = possibleRewards[Random.Range(0, possibleRewards.Length)];
		}
	}

	private void SetRewardImages(){
		// Loops over rewardImages, so there must be no more than eight images.
		for (int i = 0; i < rewardImages.Length; i++) {
			Sprite rewardSprite = wheelManager.GetRewardSprite(rewards[i]);
			rewardImages[i].sprite = rewardSprite;
		}
	}

	void Update () {

	}

	//Spin the wheel if the coroutine is allowed
	public void Spin(){
		if(!coroutineAllowed)
			return;
		//IF the bool CanSpin is true, spin.. else, show an ad first
		if(PlayerPrefs.GetInt("CanSpin") == 1){
			StartCoroutine(Spinning());
		} else {
			wheelManager.ShowWait();
			GameObject.Find("Unity Ad Manager").GetComponent<UnityAdManager>().ShowRewardAd();
		}
		// CanSpin is cleared on both paths, so only one spin is free and later presses go through
		// the ad.
		PlayerPrefs.SetInt("CanSpin", 0);
	}

	public void LockWheel(){
		coroutineAllowed = false;
	}

	public void ReSpin(){
		WonReward = Reward.NONE;
		coroutineAllowed = true;
		GameObject.Find("Unity Ad Manager").GetComponent<UnityAdManager>().ShowRewardAd();
	}

	//Spinning mechanism for the wheel using SmoothStep
	IEnumerator Spinning()
	{
		coroutineAllowed = false;

		//Choose the number of notches the wheel turns
		randomValue = Random.Range(spinLengthMin, spinLengthMax);
		timeInterval =  notchDurationStart;

		//Spin the wheel (Number of times depends from randomValue)
		for (int i = 0; i < randomValue; i++) 
		{
			wheelTransform.Rotate(0, 0, rotateAmount);
			// The blend factor i/randomValue/4 stays below 0.25. Each wait eases from the current
			// interval toward notchDurationEnd, so the ticks slow down gradually.
			timeInterval = Mathf.SmoothStep(timeInterval,  notchDurationEnd, (float)i/randomValue/4);
			audioSource.PlayOneShot(audioTick);
			yield return new WaitForSeconds(timeInterval);
		}

		if(Mathf.RoundToInt(wheelTransform.eulerAngles.z) % (rotateAmount/2) != 0)
		{
			wheelTransform.Rotate(0, 0, rotateAmount);
			audioSource.PlayOneShot(audioTick);
		}

		// Snaps to the nearest 45° segment. For example, 100° gives 100/45 ≈ 2.22, which rounds to
		// 2, so 90° and segment 2. 350° rounds to 360, which maps back to segment 0.
		finalAngle = Mathf.RoundToInt(wheelTransform.eulerAngles.z / 45) * 45;

		switch(finalAngle)
		{
		case 0 : winSegment = 0; break;
		case 45 : winSegment = 1; break;
		case 90 : winSegment = 2; break;
		case 135 : winSegment = 3; break;
		case 180 : winSegment = 4; break;
		case 225 : winSegment = 5; break;
		case 270 : winSegment = 6; break;
		case 315 : winSegment = 7; break;
		case 360 : winSegment = 0; break;
		}

		print("YOU WIN " + winSegment + " (" + finalAngle + ")");
		// Leaves the stopped wheel on screen for one second before the reward panel replaces it.
		Invoke("GiveReward", 1f);
	}

	private void GiveReward(){
		WonReward = rewards[winSegment];
		wheelManager.ShowPanelReward(WonReward);
	}




}
