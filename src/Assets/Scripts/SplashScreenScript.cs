/*
 * After WaitTime seconds, loads a random entry from AdScenes, or loads SkipScene when NoAds is 1
 * or on the first run, while SeenAd is still 0.
 */
using UnityEngine;

public class SplashScreenScript : MonoBehaviour 
{
	public int WaitTime = 6;
	public string[] AdScenes;
	public string SkipScene = "Main Menu";

	void Start()
	{
		Invoke( "NextScene", WaitTime );
	}

	public void NextScene()
	{
		string nextLevel = AdScenes[ Random.Range(0, AdScenes.Length) ];

		if(PlayerPrefs.GetInt("NoAds") == 1 || PlayerPrefs.GetInt("SeenAd") == 0)
		{
			nextLevel = SkipScene;
		}

		PlayerPrefs.SetInt("SeenAd", 1); // They've seen the first ad, so don't show it again
		Application.LoadLevel(nextLevel);
	}
}
