/*
 * Background music held as a singleton. PlayTalking and PlayWalking each start a one-shot clip;
 * when any clip ends, Update loops the follow-up clip chosen by playingWalking.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicPLayer : MonoBehaviour
{
    public static MusicPLayer Instance { get; private set; }
    private AudioSource audioSource;
    public List<AudioClip> audioClips;
    public bool playingWalking = false;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // Destroy(this) removes only this component from a duplicate and leaves its GameObject
            // in place.
            Destroy(this);
        }
        else
        {
            Instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        PlayTalking();
    }

    // Update is called once per frame
    void Update()
    {
        if (!audioSource.isPlaying)
        {
            // Index 1 loops after the walking clip at 0, and index 3 after the talking clip at 2,
            // so the list needs at least four entries.
            audioSource.clip = audioClips[playingWalking ? 1 : 3];
            audioSource.loop = true;
            audioSource.Play();
        }
    }

    public void PlayWalking()
    {
        playingWalking = true;
        audioSource.clip = audioClips[0];
        audioSource.loop = false;
        audioSource.Play();
    }

    public void PlayTalking()
    {
        playingWalking = false;
        audioSource.clip = audioClips[2];
        audioSource.loop = false;
        audioSource.Play();
    }
}
