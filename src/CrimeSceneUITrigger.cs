/*
 * Opens the crime scene UI when the sibling CharacterTrigger raises onTrigger; it subscribes on
 * enable and unsubscribes on disable, so handlers don't pile up.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterTrigger))]
public class CrimeSceneUITrigger : MonoBehaviour
{
    CharacterTrigger characterTrigger;

    private void OnEnable()
    {
        characterTrigger = GetComponent<CharacterTrigger>();

        characterTrigger.onTrigger += ShowCrimeScene;
    }

    private void OnDisable()
    {
        characterTrigger.onTrigger -= ShowCrimeScene;
    }

    void ShowCrimeScene()
    {
        CrimeSceneUIHolder.instance.ShowCrimeScene(true);
    }
}
