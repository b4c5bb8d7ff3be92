/*
 * Runs the main-menu shop for sheep colours and hats, and keeps all progress in PlayerPrefs. Start
 * loads the saved team, wool and head colour indices. Only in the "Main Menu" scene does it also
 * find the menu manager and the avatar and paint the avatar, and the instance click handlers rely
 * on those two references. Each click handler either equips an item that is already unlocked or,
 * if the player can afford it, spends gems through the static unlock helpers and refreshes the
 * menu. Hat browsing keeps a preview index apart from the saved "Hat" value until SelectHat stores
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class UnlockManager : MonoBehaviour {

	/// <summary>
	/// Saved colour indices index these arrays directly, so each array must be longer than the
	/// highest index stored for it.
	/// </summary>
	public Color[] TeamColours;
	public Color[] WoolColours;
	public Color[] HeadAndFeetColours;

	[SerializeField] private GameObject imageLock;
	[SerializeField] private TextMeshProUGUI labelGemCostHat;
	[SerializeField] private TextMeshProUGUI labelChooseHat;


	private MainMenuManager mainMenuManager;
	private AvatarCustomiser avatar;

	/// <summary>
	/// Highest hat index reachable by browsing: indices run 0 to 11 and wrap at both ends.
	/// </summary>
	private int maxHatNumber = 11;
	private int currentSelectedHat;

	private Quaternion startRot;

	void Start () {
		// PlayerPrefs.GetInt returns 0 for a missing key, so a first run starts on colour 0 of
		// each array, which the IsUnlocked checks treat as always owned.
		Color teamColour = TeamColours[PlayerPrefs.GetInt("Team Colour")];
		Color woolColour = WoolColours[PlayerPrefs.GetInt("Wool Colour")];
		Color headColour = HeadAndFeetColours[PlayerPrefs.GetInt("Head Colour")];
		currentSelectedHat = PlayerPrefs.GetInt("Hat");
		if(SceneManager.GetActiveScene().name == "Main Menu"){
			mainMenuManager = GameObject.Find("Main Menu Manager").GetComponent<MainMenuManager>();
			avatar = GameObject.Find("Sheep Avatar").GetComponent<AvatarCustomiser>();
			avatar.SetTeamColour(teamColour);
			avatar.SetWoolColour(woolColour);
			avatar.SetHeadAndLegsColour(headColour);
			startRot = avatar.transform.parent.rotation;
			avatar.GetComponent<Animator>().SetBool("JustIdle", true);
		}
	}

	void Update () {

	}

	public void SelectTeamColourClicked(int desiredColour){
		if(IsTeamColourUnlocked(desiredColour)){
			PlayerPrefs.SetInt("Team Colour", desiredColour);
			avatar.SetTeamColour(TeamColours[desiredColour]);
			mainMenuManager.ShowPanelCustomise();
		} else {
			// Buying a colour does not equip it, so a second click selects it. Every ColourButton
			// is set up again so its lock state reflects the new ownership and gem balance.
			if(CanAffordTeamColour(desiredColour)){
				UnlockTeamColour(desiredColour);
				mainMenuManager.UpdateTotalGems();
				mainMenuManager.PlayAudioUnlock();
				ColourButton[] buttons = GameObject.FindObjectsOfType<ColourButton>();
				foreach(ColourButton button in buttons){
					button.SetUp();
				}
			} else {
				mainMenuManager.PlayAudioError();
			}
		}
	}

	public void SelectWoolColourClicked(int desiredColour){
		if(IsWoolColourUnlocked(desiredColour)){
			PlayerPrefs.SetInt("Wool Colour", desiredColour);
			avatar.SetWoolColour(WoolColours[desiredColour]);
			mainMenuManager.ShowPanelCustomise();
		} else {
			if(CanAffordWoolColour(desiredColour)){
				UnlockWoolColour(desiredColour);
				mainMenuManager.UpdateTotalGems();
				mainMenuManager.PlayAudioUnlock();
				ColourButton[] buttons = GameObject.FindObjectsOfType<ColourButton>();
				foreach(ColourButton button in buttons){
					button.SetUp();
				}
			} else {
				mainMenuManager.PlayAudioError();
			}
		}
	}

	public void SelectHeadColourClicked(int desiredColour){
		if(IsHeadColourUnlocked(desiredColour)){
			PlayerPrefs.SetInt("Head Colour", desiredColour);
			avatar.SetHeadAndLegsColour(HeadAndFeetColours[desiredColour]);
			mainMenuManager.ShowPanelCustomise();		
		} else {
			if(CanAffordHeadColour(desiredColour)){
				UnlockHeadColour(desiredColour);
				mainMenuManager.UpdateTotalGems();
				mainMenuManager.PlayAudioUnlock();
				ColourButton[] buttons = GameObject.FindObjectsOfType<ColourButton>();
				foreach(ColourButton button in buttons){
					button.SetUp();
				}
			} else {
				mainMenuManager.PlayAudioError();
			}
		}
	}

	public void NextHat(){
		// Example: from 11 the index wraps to 0, and PreviousHat wraps from 0 to 11.
		currentSelectedHat++;
		if(currentSelectedHat > maxHatNumber){
			currentSelectedHat = 0;
		}
		UpdateHat();
	}

	public void PreviousHat(){
		currentSelectedHat--;
		if(currentSelectedHat < 0){
			currentSelectedHat = maxHatNumber;
		}
		UpdateHat();
	}

	public void ResetHat(){
		// Restores only the saved hat index; the avatar and labels keep showing the last preview
		// until UpdateHat runs.
		currentSelectedHat = PlayerPrefs.GetInt("Hat");
	}

	public void UpdateHat(){
		// The hat index is cast to Decoration, so index n previews Decoration member n, e.g. 11
		// shows PARTYHAT_BLUE.
		avatar.SetDecoration((Decoration)currentSelectedHat);
		// Recolouring is deferred through Invoke so it runs on a later frame, after the decoration
		// set above.
		Invoke("RefreshDecoration", 0.01f);
		// A locked hat shows the lock image and the cost, and the button reads UNLOCK instead of
		// CHOOSE.
		bool unlocked = IsHatUnlocked(currentSelectedHat);
		imageLock.SetActive(!unlocked);
		labelGemCostHat.gameObject.SetActive(!unlocked);
		if(!unlocked){
			labelGemCostHat.text = GetHatCost(currentSelectedHat).ToString();
			labelChooseHat.text = "UNLOCK";
		} else {
			labelChooseHat.text = "CHOOSE";
		}
	}

	private void RefreshDecoration(){
		avatar.RefreshDecorationColour();
	}

	public void SelectHat(){
		if(IsHatUnlocked(currentSelectedHat)){
			PlayerPrefs.SetInt("Hat", currentSelectedHat);
			mainMenuManager.ShowPanelMain();	
		} else {
			// Unlike colours, buying a hat also equips it and returns to the main panel in one
			// click.
			if(CanAffordHat(currentSelectedHat)){
				UnlockHat(currentSelectedHat);
				PlayerPrefs.SetInt("Hat", currentSelectedHat);
				mainMenuManager.UpdateTotalGems();
				mainMenuManager.PlayAudioUnlock();
				mainMenuManager.ShowPanelMain();
			} else {
				mainMenuManager.PlayAudioError();
			}
		}
	}

	/// <summary>
	/// Costs are flat and ignore the index: every team colour costs 5, wool and head colours cost
	/// 15, and hats cost 25.
	/// </summary>
	public static int GetTeamColourCost(int number){
		return 5;
	}

	public static int GetWoolColourCost(int number){
		return 15;
	}

	public static int GetHeadColourCost(int number){
		return 15;
	}
		
	public static int GetHatCost(int number){
		return 25;
	}

	/// <summary>
	/// Affordability is gems &gt;= cost, so exactly 5 gems buys a team colour, while 24 gems cannot
	/// buy a 25-gem hat.
	/// </summary>
	public static bool CanAffordTeamColour(int number){
		int gems = PlayerPrefs.GetInt("Gems");
		if(gems >= GetTeamColourCost(number)){
			return true;
		} else {
			return false;
		}
	}

	public static bool CanAffordWoolColour(int number){
		int gems = PlayerPrefs.GetInt("Gems");
		if(gems >= GetWoolColourCost(number)){
			return true;
		} else {
			return false;
		}
	}
	public static bool CanAffordHeadColour(int number){
		int gems = PlayerPrefs.GetInt("Gems");
		if(gems >= GetHeadColourCost(number)){
			return true;
		} else {
			return false;
		}
	}
	public static bool CanAffordHat(int number){
		int gems = PlayerPrefs.GetInt("Gems");
		if(gems >= GetHatCost(number)){
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Index 0 is owned without any key. Any other index needs its key, e.g. TeamColourUnlocked3,
	/// to hold exactly 1, and a missing key reads as 0, which means locked.
	/// </summary>
	public static bool IsTeamColourUnlocked(int number){
		if(number == 0){
			return true;
		} else {
			int result = PlayerPrefs.GetInt("TeamColourUnlocked" + number);
			if(result != 1){
				return false;
			} else {
				return true;
			}
		}
	}

	public static bool IsWoolColourUnlocked(int number){
		if (number == 0) {
			return true;
		} else {
			int result = PlayerPrefs.GetInt("WoolColourUnlocked" + number);
			if(result != 1){
				return false;
			} else {
				return true;
			}
		}
	}

	public static bool IsHeadColourUnlocked(int number){
		if (number == 0) {
			return true;
		} else {
			int result = PlayerPrefs.GetInt("HeadColourUnlocked" + number);
			if(result != 1){
				return false;
			} else {
				return true;
			}
		}
	}

	public static bool IsHatUnlocked(int number){
		if (number == 0) {
			return true;
		} else {
			int result = PlayerPrefs.GetInt("HatUnlocked" + number);
			if(result != 1){
				return false;
			} else {
				return true;
			}
		}
	}

	/// <summary>
	/// Does not check affordability itself; the click handlers call CanAfford first. If it is
	/// called directly with too few gems, the balance is set to 0 rather than going negative, and
	/// the unlock is still recorded.
	/// </summary>
	public static void UnlockTeamColour(int number){
		int gems = PlayerPrefs.GetInt("Gems");
		gems -= GetTeamColourCost(number);
		if(gems < 0){
			gems = 0;
		}
		PlayerPrefs.SetInt("Gems", gems);
		PlayerPrefs.SetInt("TeamColourUnlocked" + number, 1);
	}

	public static void UnlockWoolColour(int number){
		int gems = PlayerPrefs.GetInt("Gems");
		gems -= GetWoolColourCost(number);
		if(gems < 0){
			gems = 0;
		}
		PlayerPrefs.SetInt("Gems", gems);
		PlayerPrefs.SetInt("WoolColourUnlocked" + number, 1);
	}

	public static void UnlockHeadColour(int number){
		int gems = PlayerPrefs.GetInt("Gems");
		gems -= GetHeadColourCost(number);
		if(gems < 0){
			gems = 0;
		}
		PlayerPrefs.SetInt("Gems", gems);
		PlayerPrefs.SetInt("HeadColourUnlocked" + number, 1);
	}

	public static void UnlockHat(int number){
		int gems = PlayerPrefs.GetInt("Gems");
		gems -= GetHatCost(number);
		if(gems < 0){
			gems = 0;
		}
		PlayerPrefs.SetInt("Gems", gems);
		PlayerPrefs.SetInt("HatUnlocked" + number, 1);
	}
		
}
