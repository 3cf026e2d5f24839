using UnityEngine;

public class DialogueActivator : MonoBehaviour {

    [SerializeField] private ConditionalDialogue[] dialogues;

    public void StartDialogue() {
        // Array order is priority: the first entry whose flag passes wins; if none passes, nothing
        // is shown.
        foreach (ConditionalDialogue dialogue in dialogues) {
            if (ProgressionFlags.Instance.CheckFlag(dialogue.Flag)) {
                DialogueUI.Instance.ShowDialogue(dialogue.DialogueBlock, false);
                break;
            }
        }
    }

    /// <summary>
    /// Same first-match selection as StartDialogue, but does nothing while DialogueUI reports a
    /// conversation open, so an active conversation is never replaced.
    /// </summary>
    public void StartDialogueIfThereISNothingPlaying() {
        if (!DialogueUI.Instance.IsOpen) {
            foreach (ConditionalDialogue dialogue in dialogues) {
                if (ProgressionFlags.Instance.CheckFlag(dialogue.Flag)) {
                    DialogueUI.Instance.ShowDialogue(dialogue.DialogueBlock, false);
                    break;
                }
            }
        }
    }
}
