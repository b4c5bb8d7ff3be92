/*
 * Plays game sound effects through one AudioSource that is fetched in Start, so Start must run
 * before any Play method is called.
 */
using System;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    [SerializeField] private AudioClip followerGain;
    [SerializeField] private AudioClip followerLose;
    [SerializeField] private AudioClip countdownTick;
    [SerializeField] private AudioClip boost;

    new private AudioSource audio;
    private DateTime lastAudio;

    // Start is called before the first frame update
    void Start()
    {
        audio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlayFollower(bool gain)
    {

        if (audio.isPlaying)
        {
            // While audio is playing, a follower request within 100 ms of the last accepted one is
            // dropped, so bursts of requests don't stack up.
            if ((DateTime.Now - lastAudio).TotalMilliseconds < 100f)
            {
                return;
            }
        }

        if (gain)
        {
            // Gain sounds get a random pitch between 1.0 and 1.5; the countdown and boost methods
            // set the pitch back to 1.
            audio.pitch = UnityEngine.Random.Range(1.0f, 1.5f);
        }

        audio.PlayOneShot(gain ? followerGain : followerLose);


        lastAudio = DateTime.Now;
    }

    public void PlayCountdownTick()
    {
        audio.pitch = 1f;
        audio.PlayOneShot(countdownTick);
    }

    public void PlayBoost()
    {
        audio.pitch = 1f;
        audio.PlayOneShot(boost);
    }
}
