/*
 * Replays the attached particle system each time a wall-clock interval passes, and can destroy its
 * own object on request; Runner uses KillMe to remove boost particles.
 */
using UnityEngine;

public class ParticleRepeater : MonoBehaviour {

    [SerializeField]
    private float intervalSeconds = 1f;
    private ParticleSystem particles;
    /// <summary>
    /// Starts as the minimum DateTime, so the first Update plays at once.
    /// </summary>
    private System.DateTime lastPlay;

    // Use this for initialization
    void Start () {
        particles = GetComponent<ParticleSystem>();
    }
    
    // Update is called once per frame
    void Update () {
		if ((System.DateTime.Now - lastPlay).TotalMilliseconds > intervalSeconds * 1000)
        {
            lastPlay = System.DateTime.Now;
            particles.Play();
        }
	}

    public void KillMe ()
    {
        Destroy(this.gameObject);
    }
}
