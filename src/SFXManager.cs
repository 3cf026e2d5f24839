/*
 * Plays sound effects through one shared AudioSource behind a static instance. Thunder also
 * triggers the lightning animation, so the sound and the flash start together.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SFXManager : MonoBehaviour
{
    public SimpleAudioEvent thunder;
    public SimpleAudioEvent pageTurn;

    public static SFXManager instance;

    private AudioSource m_audioSource;

    void OnEnable()
    {
        instance = this;
        m_audioSource = GetComponent<AudioSource>();
    }

    public void PlayThunder()
    {      
        LightningFX.instance.PlayFX();
        thunder.Play(m_audioSource);
    }

    public void PlayTurnPage()
    { 
        pageTurn.Play(m_audioSource);
    }
}
