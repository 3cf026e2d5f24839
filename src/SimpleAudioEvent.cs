using UnityEngine;

[CreateAssetMenu(menuName = "Audio/Simple Audio Event")]
public class SimpleAudioEvent : ScriptableObject
{
    [SerializeField]
    private AudioClip[] clips;

    /// <summary>
    /// Puts one of the clips, picked at random, on the source and plays it.
    /// </summary>
    public void Play(AudioSource source)
    {
        source.clip = clips[Random.Range(0, clips.Length)];
        source.Play();
    }
}
