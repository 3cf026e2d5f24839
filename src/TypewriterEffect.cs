/*
 * Reveals text into a TMP label one character at a time as a coroutine, pausing after punctuation;
 * Run resets the state and returns the coroutine so callers can wait on it. Update watches held
 * Space or left mouse and, once the grace frames run out, switches the text to skip speed and
 * drops the pauses. Skip speed is not used while the notebook is open.
 */
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Random = UnityEngine.Random;

public class TypewriterEffect : MonoBehaviour
{
    [SerializeField]
    float typeSpeed = 50f;

    [SerializeField]
    float skipSpeed = 1000f;

    [SerializeField]
    bool autoRun;

    [SerializeField]
    TMP_Text autoRunTextLabel;

    bool showTextVeryFast;

    /// <summary>
    /// Counts down once per Update from the 20 set in Run; skipping listens only below zero, so the
    /// press that started this text, if still held, does not skip it.
    /// </summary>
    int ignoreFastTextFrames;

	readonly Dictionary<HashSet<char>, float> punctuations = new Dictionary<HashSet<char>, float>()
	{
		{ new HashSet<char>() { '.', '!', '?' }, 0.6f },
		{ new HashSet<char>() { ',', ';', ':' }, 0.3f }
	};

	void Start()
    {
        if (autoRun)
        {
            Run(autoRunTextLabel.text, autoRunTextLabel);
        }
    }

	void Update()
	{
		if (ignoreFastTextFrames < 0)
		{
			// skip the typewriter effect
			if (Input.GetKey(KeyCode.Space) || Input.GetMouseButton(0))
			{
				showTextVeryFast = true;
				Debug.Log("showTextVeryFast true");
			}
		}

		ignoreFastTextFrames--;
	}

	public Coroutine Run(string textToType, TMP_Text textLabel)
	{
		showTextVeryFast = false;
        ignoreFastTextFrames = 20;
		Debug.Log("showTextVeryFast false");

		return StartCoroutine(TypeText(textToType, textLabel));
	}

	IEnumerator TypeText(string textToType, TMP_Text textLabel)
    {
        float t = 0;
        int charIndex = 0;

        while (charIndex < textToType.Length)
        {
            // store the previous char index
            int previousCharIndex = charIndex;

            float tempSpeed = !NotebookUI.Instance.IsOpen && showTextVeryFast ? skipSpeed : typeSpeed;

            t += Time.deltaTime * tempSpeed;
            // Characters shown follow elapsed time times speed: at 50 per second and a 0.02-second
            // frame, one appears per frame, while skip speed 1000 adds 20.
            charIndex = Mathf.FloorToInt(t);
            charIndex = Mathf.Clamp(charIndex, 0, textToType.Length);

            // fill in missing chars if charIndex was big so that none fall between the cracks
            textLabel.text = textToType.Substring(0, charIndex);
            for (int i = previousCharIndex; i < charIndex; i++)
            {
                bool isLastCharacter = i >= textToType.Length - 1;
                textLabel.text = textToType.Substring(0, i + 1);

                // pause on punctuation if not skipping
                if (IsPunctuation(textToType[i], out float wait) && !isLastCharacter && !IsPunctuation(textToType[i + 1], out _) && !showTextVeryFast)
                {
                    // In "Wait... go" only the third dot pauses, since the first two are followed
                    // by dots, and a final mark never pauses; t does not grow during the pause.
                    yield return new WaitForSeconds(wait);
                }
            }

            yield return null;
        }

        textLabel.text = textToType;
    }

    bool IsPunctuation(char character, out float waitTime)
    {
        foreach (KeyValuePair<HashSet<char>, float> punctuationCategory in punctuations)
        {
            if (punctuationCategory.Key.Contains(character))
            {
                waitTime = punctuationCategory.Value;
                return true;
            }
        }

        waitTime = default;
        return false;
    }
}
