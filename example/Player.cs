/*
 * Drives the game from typed text. Run checks a command of one or two words, then advances the
 * engine a number of frames, either holding a key for the whole run or pressing a button before
 * one frame. Screen walks the active "Game" tree depth first and prints one indented line per
 * object that has something to show, numbering buttons as it meets them. A click calls Screen
 * itself to collect the buttons in that same order, so the number read off the printout picks the
 * same button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// The player's part: typed commands in, the screen out.
/// </summary>
public static class Player
{
    /// <summary>
    /// Runs "KEY [N]", "wait N" or "click N"; false, with nothing done, for anything else.
    /// </summary>
    public static bool Run(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int count = 1;
        // A lone word keeps count at 1. A second word must be a whole number of at least 1, so
        // "wait 3" runs three frames while "wait 0" and "d x" are refused.
        if (words.Length == 0 || words.Length > 2 || words.Length == 2 && (!int.TryParse(words[1], out count) || count < 1))
        {
            return false;
        }

        if (words[0] == "wait")
        {
            Engine.Run(count);
        }
        else if (words[0] == "click")
        {
            var buttons = new List<Button>();
            Screen(buttons);
            // Button numbers are 1-based, and a number past the last button returns false with no
            // frame run. A button that can't be pressed still costs one frame.
            if (count > buttons.Count) return false;
            if (buttons[count - 1].interactable) buttons[count - 1].onClick.Invoke();
            Engine.Run(1);
        }
        else if (char.IsLetter(words[0][0]) && Enum.TryParse(words[0], true, out KeyCode key))
        {
            Engine.Run(count, key);
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// One line for each active object that shows something, indented under its parent; the
    /// buttons are numbered in the order shown.
    /// </summary>
    public static string Screen(List<Button> buttons = null)
    {
        var screen = new StringBuilder($"frame {Time.frameCount}\n");
        Show(GameObject.Find("Game").transform, 0, screen, buttons ?? new List<Button>());
        return screen.ToString();
    }

    static void Show(Transform transform, int depth, StringBuilder screen, List<Button> buttons)
    {
        var gameObject = transform.gameObject;
        // Returning here also skips every child of an inactive object.
        if (!gameObject.activeSelf) return;

        var shown = new List<string> { gameObject.name };
        var text = gameObject.GetComponent<TMP_Text>();
        if (text && text.enabled && text.text != "") shown.Add($"\"{text.text.Replace("\n", " / ")}\"");
        var image = gameObject.GetComponent<Image>();
        if (image && image.enabled) shown.Add($"[{(image.sprite ? image.sprite.name : "no image")}]" + (image.color.Equals(Color.white) ? "" : $" tint {image.color}"));
        var button = gameObject.GetComponent<Button>();
        if (button)
        {
            buttons.Add(button);
            shown.Add($"<button {buttons.Count}{(button.interactable ? "" : ", can't press")}>");
        }
        var light = gameObject.GetComponent<Light2D>();
        if (light) shown.Add($"light {light.color}");
        if (gameObject.GetComponent<Rigidbody2D>() || gameObject.GetComponent<Paralax>()) shown.Add($"x={transform.position.x:0.00}");
        var audio = gameObject.GetComponent<AudioSource>();
        if (audio && audio.isPlaying) shown.Add($"plays {audio.clip.name}");
        var animator = gameObject.GetComponent<Animator>();
        if (animator) shown.AddRange(animator.bools.Select(b => $"{b.Key}={b.Value}").Concat(animator.triggers.Select(t => $"{t.Key} x{t.Value}")));

        var children = new StringBuilder();
        for (int i = 0; i < transform.childCount; i++) Show(transform.GetChild(i), depth + 1, children, buttons);
        // Children are rendered into their own buffer first, so a parent with nothing of its own
        // still prints when a descendant does. Buttons are numbered parent before child, the same
        // order the lines appear in.
        if (shown.Count > 1 || children.Length > 0)
        {
            screen.Append(' ', depth * 2).AppendLine(string.Join("  ", shown)).Append(children);
        }
    }
}
