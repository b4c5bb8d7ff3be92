/*
 * Fires the animator's FadeOut trigger and stores the scene name, then loads that scene when
 * OnFadeComplete is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelChanger : MonoBehaviour
{
    [SerializeField] Animator animator;  // Create an animator for Fader Canvas
    private string levelToLoad;
    private bool transitioning;

    void Update()
    {
    }


    public void FadeToLevel(string levelName)
    {
        // The first request wins; later calls are ignored, so the target scene cannot change in
        // the middle of a fade.
        if (transitioning) return;
        transitioning = true;
        levelToLoad = levelName;
        animator.SetTrigger("FadeOut");
    }

    public void OnFadeComplete()
    {
        SceneManager.LoadScene(levelToLoad);
    }
}
