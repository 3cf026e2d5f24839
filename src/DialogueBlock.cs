/*
 * Data assets for dialogue: a block holds lines, optional choices leading to further blocks, a
 * flag it sets, and switches for endings, music and returning to earlier choices. Choice
 * availability is read live from ProgressionFlags, so the same block can offer different choices
 * as flags change.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Dialogue/Block")]
public class DialogueBlock : ScriptableObject
{
    [SerializeField] private StoryFlag unlocksFlag;

    [SerializeField]
    private Character otherCharacter;

    [SerializeField]
    private DialogueLine[] lines;

    [SerializeField]
    private DialogueChoice[] choices;

    [SerializeField]
    private bool returnToPreviousChoices;

    [SerializeField]
    private bool isBadEnd;

    [SerializeField]
    private bool isGoodEnd;

    [SerializeField]
    private bool playTalkingAtBeginning;

    [SerializeField]
    private bool playWalkingAfterEnd;

    public StoryFlag UnlocksFlag => unlocksFlag;
    public Character OtherCharacter => otherCharacter;
    public DialogueLine[] Lines => lines;
    public DialogueChoice[] Choices => choices;
    public bool ReturnToPreviousChoices => returnToPreviousChoices;
    public bool IsBadEnd => isBadEnd;
    public bool IsGoodEnd => isGoodEnd;
    public bool PlayTalkingAtBeginning => playTalkingAtBeginning;
    public bool PlayWalkingAfterEnd => playWalkingAfterEnd;

    /// <summary>
    /// Returns null when no choice array is set, otherwise a new array of the choices whose
    /// RequiredFlag is currently set, in authored order; a choice requiring NONE passes once
    /// ProgressionFlags has set NONE in its Start.
    /// </summary>
    public DialogueChoice[] GetAvailableChoices()
    {
        if (this.Choices == null) { return null; }
        List<DialogueChoice> choices = new List<DialogueChoice>();
        foreach (var choice in this.Choices)
        {
            if (ProgressionFlags.Instance.CheckFlag(choice.RequiredFlag))
            {
                choices.Add(choice);
            }
        }

        Debug.Log(choices);

        return choices.ToArray();
    }

    public bool HasChoices => this.Choices != null && this.Choices.Length > 0;
    /// <summary>
    /// Rebuilds the filtered list on each call; a block whose choices are all locked yields false,
    /// so DialogueUI closes the overlay instead of showing an empty box.
    /// </summary>
    public bool HasAvailableChoices() 
    {
        var availableChoices = GetAvailableChoices();
        return availableChoices != null && availableChoices.Length > 0;
    }
}

[System.Serializable]
public class DialogueChoice
{
    [SerializeField]
    private StoryFlag requiredFlag;

    [SerializeField]
    private string thumbnailLine;

    [SerializeField]
    private DialogueBlock nextDialogueBlock;

    public StoryFlag RequiredFlag => requiredFlag;
    public string ThumbnailLine => thumbnailLine;
    public DialogueBlock NextDialogueBlock => nextDialogueBlock;
}

[System.Serializable]
public class DialogueLine
{
    [TextArea]
    [SerializeField]
    private string text;

    [SerializeField]
    private Character speaker;

    public string Text => text;
    public Character Speaker => speaker;
}
