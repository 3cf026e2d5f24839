/*
 * Holds the set of story flags and derives combination flags from them: every change through
 * SetFlag re-evaluates all combinations, which set or clear their outputs through SetFlag again,
 * so chains of combinations settle recursively. NONE is set in Start so anything gated on NONE
 * passes.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProgressionFlags : MonoBehaviour
{
    public static ProgressionFlags Instance { get; private set; }
    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }
        Instance = this;
    }

    void Start()
    {
        SetFlag(StoryFlag.NONE, true);
    }

    List<StoryFlag> checkedFlags = new List<StoryFlag>();
    [SerializeField] private StoryFlagCombination[] combinations;

    public bool CheckFlag(StoryFlag flag)
    {
        return checkedFlags.Contains(flag);
    }
    /// <summary>
    /// Setting a flag already set, or clearing one not set, only logs and skips the combination
    /// pass.
    /// </summary>
    public void SetFlag(StoryFlag flag, bool value)
    {
        if (value == true)
        {
            if (CheckFlag(flag))
            {
                Debug.Log($"Tried to set flag {flag} but it was already set");
            }
            else
            {
                checkedFlags.Add(flag);

                CheckCombinations();
            }
        }
        else
        {
            if (CheckFlag(flag))
            {
                checkedFlags.Remove(flag);

                CheckCombinations();
            }
            else
            {
                Debug.Log($"Tried to remove flag {flag} but it wasn't set");
            }
        }
    }

    void CheckCombinations()
    {
        foreach (var combination in combinations)
        {
            // With inputs A and B giving C: setting A leaves C unset, setting B then sets C, and
            // clearing A later clears C; a combination with no inputs is always on.
            bool enabled = true;
            foreach (var input in combination.inputs)
            {
                if (!CheckFlag(input))
                {
                    enabled = false;
                    break;
                }
            }

            if (enabled && !CheckFlag(combination.output))
            {
                SetFlag(combination.output, true);
            }
            else if (!enabled && CheckFlag(combination.output))
            {
                SetFlag(combination.output, false);
            }
        }
    }
}
