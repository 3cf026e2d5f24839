/*
 * Starts the parent DialogueActivator's dialogue from a CharacterTrigger on the same object.
 * MANUAL waits for the interaction key through onTrigger, and AUTOMATIC fires on entry through
 * onActive.
 */
using UnityEngine;

[RequireComponent(typeof(DialogueActivator))] 
public class DialogOnTrigger : MonoBehaviour
{
    public DialogTriggerType type;

    private CharacterTrigger characterTrigger;
    private DialogueActivator dialogueActivator;

    bool inited = false;

    private void OnEnable()
    {
        characterTrigger = GetComponent<CharacterTrigger>();
        // GetComponentInParent checks this object first, so the required sibling activator is
        // found before any parent's.
        dialogueActivator = GetComponentInParent<DialogueActivator>();

        if (type == DialogTriggerType.MANUAL)
        {
            characterTrigger.onTrigger += OnTrigger;
        }
        else if(type == DialogTriggerType.AUTOMATIC)
        {
            characterTrigger.onActive += OnTrigger;
        }
    }

    private void OnDisable()
    {
        // Both events are unsubscribed; removing a handler that was never added does nothing, so
        // this covers either type.
        characterTrigger.onTrigger -= OnTrigger;
        characterTrigger.onActive -= OnTrigger;
    }

    void OnTrigger()
    {
        if (!dialogueActivator)
        {
            Debug.LogError("!dialogueActivator");
            return;
        }

        dialogueActivator.StartDialogue();
    }
}
