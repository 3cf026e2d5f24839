/*
 * Turns a block's available choices into buttons cloned from a template and sizes the box to fit
 * them. On a click it removes every button and passes the chosen choice's next block to the
 * DialogueUI on the same object, or closes the overlay. The button list is filled while showing
 * and emptied after each selection.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.UI.Button;

public class ChoiceHandler : MonoBehaviour
{
    [SerializeField]
    private RectTransform choiceBox;

    [SerializeField]
    private RectTransform choiceButtonTemplate;

    [SerializeField]
    private RectTransform choiceContainer;

    private DialogueUI dialogueUI;

    List<GameObject> tempChoiceButtons = new List<GameObject>();

    void Start()
    {
        dialogueUI = GetComponent<DialogueUI>();
    }

    public void ShowChoices(DialogueChoice[] choices)
    {
        float totalHeight = 0f;
        foreach ( DialogueChoice choice in choices)
        {
            GameObject buttonObject = Instantiate(choiceButtonTemplate.gameObject, choiceContainer);
            buttonObject.gameObject.SetActive(true);

            buttonObject.GetComponentInChildren<TMP_Text>().text = choice.ThumbnailLine;
            // The foreach variable is fresh on each pass, so every lambda captures its own choice.
            buttonObject.GetComponent<Button>().onClick.AddListener(() =>
            {
                OnChoiceSelected(choice);
            }
                );

            tempChoiceButtons.Add(buttonObject);

            // Each button adds the template's height: three choices under a 40-unit template give
            // a 120-unit box, with the width unchanged.
            totalHeight += choiceButtonTemplate.sizeDelta.y;
        }

        // resize the choice box to match the amount of buttons
        choiceBox.sizeDelta = new Vector2(choiceBox.sizeDelta.x, totalHeight);

        // show the choice box
        choiceBox.gameObject.SetActive(true);
    }

    void OnChoiceSelected(DialogueChoice choice)
    {
        // hide the choice box again
        choiceBox.gameObject.SetActive(false);

        // delete buttons
        foreach(GameObject button in tempChoiceButtons)
        {
            Destroy(button);
        }
        tempChoiceButtons.Clear();

        // Unity's null check also treats an unassigned asset reference as null, so a choice with
        // no next block ends the dialogue.
        if (choice.NextDialogueBlock != null)
        {
            dialogueUI.ShowDialogue(choice.NextDialogueBlock, false);
        } else
        {
            dialogueUI.CloseDialogOverlay();
        }
    }
}
