/*
 * Notebook page asset: a flag that gates the whole page, an optional image, and right and left
 * line lists whose entries are each gated by their own flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(menuName = "Notebook/Page")]
public class NotebookPage : ScriptableObject
{
    [SerializeField]
    private StoryFlag condition;

    [FormerlySerializedAs("lines")]
    [FormerlySerializedAs("leftLines")]
    [SerializeField]
    private NotebookLine[] rightLines;

    [SerializeField]
    private NotebookLine[] leftLines;

    [SerializeField]
    private Sprite image;

    public StoryFlag Condition => condition;
    public Sprite Image => image;

    /// <summary>
    /// Returns null when the array is unset, otherwise a new array of lines whose Condition is NONE
    /// or currently set, in their stored order; a locked line is simply left out, so page text
    /// grows as flags are set.
    /// </summary>
    public NotebookLine[] GetAvailableRightLines()
    {
        if (rightLines == null) { return null; }
        List<NotebookLine> lines = new List<NotebookLine>();
        foreach (var line in rightLines)
        {
            if(line.Condition == StoryFlag.NONE || ProgressionFlags.Instance.CheckFlag(line.Condition))
            {
                lines.Add(line);
            }
        }

        return lines.ToArray();
    }

    public NotebookLine[] GetAvailableLeftLines()
    {
        if (leftLines == null) { return null; }
        List<NotebookLine> lines = new List<NotebookLine>();
        foreach (var line in leftLines)
        {
            if (line.Condition == StoryFlag.NONE || ProgressionFlags.Instance.CheckFlag(line.Condition))
            {
                lines.Add(line);
            }
        }

        return lines.ToArray();
    }
}
