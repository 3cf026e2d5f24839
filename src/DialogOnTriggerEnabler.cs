/*
 * Hides this object while dialogue is open and shows it again once dialogue closes.
 */
using UnityEngine;

public class DialogOnTriggerEnabler : MonoBehaviour
{
    void Start()
    {
        DialogueUI.Instance.onStateChanged += OnStateChanged;
    }

    void OnStateChanged(bool open)
    {
        gameObject.SetActive(!open);
    }
}
