/*
 * Plays the player's sound effects, each from its own AudioSource on this object; the laser clip
 * can be asked to play every frame without restarting.
 */
using UnityEngine;

public class PlayerAudio : MonoBehaviour
{
    // This script handles playing the player's sound effects on command

    private AudioSource fireSound;
    private AudioSource playerDestroySound;
    private AudioSource playerSpawnSound;
    private AudioSource laserSound;
    private AudioSource uPCollectSound;

    private void Start()
    {
        // Sources are picked by component order, so the order of the five AudioSource components
        // decides which clip each method plays.
        fireSound = GetComponents<AudioSource>()[0];
        playerDestroySound = GetComponents<AudioSource>()[1];
        playerSpawnSound = GetComponents<AudioSource>()[2];
        laserSound = GetComponents<AudioSource>()[3];
        uPCollectSound = GetComponents<AudioSource>()[4];
    }

    public void PlayFireSound()
    {
        fireSound.Play();
    }

    public void PlayPlayerDestroySound()
    {
        playerDestroySound.Play();
    }

    public void PlayPlayerSpawnSound()
    {
        playerSpawnSound.Play();
    }

    public void PlayLaserSound()
    {
        // Skipping Play while already playing keeps a held laser from restarting its clip each
        // call.
        if (!laserSound.isPlaying)
        {
            laserSound.Play();
        }
    }

    public void StopLaserSound()
    {
        laserSound.Stop();
    }

    public void PlayUPCollectSound()
    {
        uPCollectSound.Play();
    }
}
