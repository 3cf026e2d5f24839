/*
 * Serializable pairs that gate a notebook line or a dialogue block on a story flag.
 */
using UnityEngine;

[System.Serializable]
public struct NotebookLine
{
    public StoryFlag Condition;
    public string Text;
}

[System.Serializable]
public struct ConditionalDialogue
{
    public StoryFlag Flag;
    public DialogueBlock DialogueBlock;
}
