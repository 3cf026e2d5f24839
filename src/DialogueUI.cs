/*
 * Runs a conversation: ShowDialogue opens the overlay and starts a coroutine that types each line
 * through TypewriterEffect and waits for a click or Space after lines, then shows an ending,
 * replays the previous block's choices, hands choices to ChoiceHandler, or closes. ChoiceHandler
 * calls back into ShowDialogue or CloseDialogOverlay, so control loops between the two components
 * on one object. IsOpen and onStateChanged let other scripts react to the overlay opening and
 * closing, and a single Instance is kept by destroying later copies of the component.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using static ProgressionFlags;

public class DialogueUI : MonoBehaviour
{
    [SerializeField] private GameObject dialogueOverlay;
    [SerializeField] private TMP_Text mainText;
    [SerializeField] private TMP_Text nameText;
    [FormerlySerializedAs("characterImage")]
    [SerializeField] private Image otherCharacterImage;
    [SerializeField] private Image detectiveImage;

    [SerializeField] private Character detective;

    [SerializeField]
    private Image endingBG;

    [SerializeField]
    private Image goodEnd;

    [SerializeField]
    private Image badEnd;

    [FormerlySerializedAs("buttons")]
    [SerializeField]
    private GameObject endButtons;

    ChoiceHandler choiceHandler;
    TypewriterEffect typewriterEffect;

    public bool IsOpen { get; private set; }

    public delegate void OnStateChanged(bool open);
    public event OnStateChanged onStateChanged;

    public static DialogueUI Instance { get; private set; }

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
        choiceHandler = GetComponent<ChoiceHandler>();
        typewriterEffect = GetComponent<TypewriterEffect>();

        CloseDialogOverlay();
    }

    /// <summary>
    /// Last block that reached the normal branch; a block marked ReturnToPreviousChoices reopens it
    /// with its lines skipped, so one must have been stored before such a block runs.
    /// </summary>
    private DialogueBlock previousDialogueBlock;

    public void ShowDialogue(DialogueBlock dialogueBlock, bool skipToChoices = false) {
        // Ending blocks show the ending background right away; the specific good or bad image
        // appears only after the lines finish.
        if (dialogueBlock.IsGoodEnd || dialogueBlock.IsBadEnd)
        {
            endingBG.GetComponent<Image>().enabled = true;
        }

        if (dialogueBlock.PlayTalkingAtBeginning)
        {
            MusicPLayer.Instance.PlayTalking();
        }

        ShowDialogueOverlay(dialogueBlock.OtherCharacter);
        StartCoroutine(StepThroughDialogue(dialogueBlock, skipToChoices));
    }

    IEnumerator StepThroughDialogue(DialogueBlock dialogueBlock, bool skipToChoices)
    {
        // The flag is set before any line, so choices requiring it are already available when this
        // block's choices are listed.
        ProgressionFlags.Instance.SetFlag(dialogueBlock.UnlocksFlag, true);

        // Starting at Lines.Length skips the loop entirely: a replayed block goes straight to its
        // choices, and setting its flag again only logs.
        int startIndex = skipToChoices ? dialogueBlock.Lines.Length : 0;
        for (int i = startIndex; i < dialogueBlock.Lines.Length; i++)
        {
            DialogueLine line = dialogueBlock.Lines[i];

            SetDialogueDecoration(line);
            yield return typewriterEffect.Run(line.Text, mainText);

            // don't wait after the last line if choices follow
            if (i == dialogueBlock.Lines.Length - 1 && dialogueBlock.HasAvailableChoices()) { break; }

            // wait for user to click or press space
            yield return new WaitUntil(() => !NotebookUI.Instance.IsOpen && (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Space)));
        }

        if (dialogueBlock.PlayWalkingAfterEnd)
        {
            MusicPLayer.Instance.PlayWalking();
        }

        if(dialogueBlock.IsGoodEnd)
        {
            goodEnd.GetComponent<Image>().enabled = true;
            NotebookUI.Instance.qDisabled = true;
            endButtons.SetActive(true);
            // The condition is never true, so the coroutine stops here for good and the ending
            // image and end buttons stay on screen.
            yield return new WaitUntil(() => false);
            CloseDialogOverlay();
            MyCharacterController.instance.enabled = false;
            this.enabled = false;
        } else if (dialogueBlock.IsBadEnd)
        {
            badEnd.GetComponent<Image>().enabled = true;
            endButtons.SetActive(true);
            NotebookUI.Instance.qDisabled = true;
            yield return new WaitUntil(() => false);
            MyCharacterController.instance.enabled = false;
            this.enabled = false;
            CloseDialogOverlay();
        }
        else if (dialogueBlock.ReturnToPreviousChoices)
        {
            ShowDialogue(previousDialogueBlock, true);
        } else
        {
            // Only blocks reaching this branch are remembered, so a return never lands on another
            // returning block or an ending.
            previousDialogueBlock = dialogueBlock;

            if (dialogueBlock.HasAvailableChoices())
            {
                choiceHandler.ShowChoices(dialogueBlock.GetAvailableChoices());
            }
            else
            {
                CloseDialogOverlay();
            }
        }
    }

    void SetDialogueDecoration(DialogueLine line)
    {
        // Speakers are matched by asset reference: the one talking is drawn white and the other
        // grayed.
        if (line.Speaker == detective)
        {
            detectiveImage.sprite = line.Speaker.CharacterPortrait;
            detectiveImage.color = Color.white;
            otherCharacterImage.color = Color.gray;
        }
        else
        {
            // Shown again here because the overlay hides this image when the block has no
            // OtherCharacter, yet another speaker may still talk.
            otherCharacterImage.gameObject.SetActive(true);
            otherCharacterImage.sprite = line.Speaker.CharacterPortrait;
            otherCharacterImage.color = Color.white;
            detectiveImage.color = Color.gray;

        }
        nameText.SetText(line.Speaker.CharacterName);
    }

    void ShowDialogueOverlay(Character otherCharacter)
    {
        IsOpen = true;
        dialogueOverlay.SetActive(true);
        detectiveImage.sprite = detective.CharacterPortrait;

        if (otherCharacter != null)
        {
            otherCharacterImage.gameObject.SetActive(true);
            otherCharacterImage.sprite = otherCharacter.CharacterPortrait;
        } else
        {
            otherCharacterImage.gameObject.SetActive(false);
        }

        onStateChanged?.Invoke(IsOpen);
    }

    /// <summary>
    /// Also run from Start, so the game begins with the overlay hidden and listeners told it is
    /// closed.
    /// </summary>
    public void CloseDialogOverlay()
    {
        IsOpen = false;
        dialogueOverlay.SetActive(false);
        mainText.text = string.Empty;
        nameText.text = string.Empty;

        otherCharacterImage.sprite = null;

        onStateChanged?.Invoke(IsOpen);
    }
}
