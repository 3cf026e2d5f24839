/*
 * Marks an interaction zone: entering a 2D trigger sets it active and shows the indicator, and
 * leaving clears both. While active, Update waits for E or keypad 5 and then raises onTrigger,
 * unless the player's input lock, an open dialogue or an open notebook blocks it. onActive fires
 * on entry for listeners that need no key press.
 */
using UnityEngine;

public class CharacterTrigger : MonoBehaviour
{
    public delegate void OnActive();
    public delegate void OnTrigger();

    public event OnActive onActive;
    public event OnTrigger onTrigger;

    public GameObject indicator;

    public bool active = false;

    void OnTriggerEnter2D()
    {
        // Entry is ignored while the intro cutscene keeps E disabled, so a zone crossed during the
        // walk-in never becomes active.
        if (InitialCutscene.instance.e_disabled)
        {
            return;
        }  



        active = true;
        indicator.SetActive(true);

        onActive?.Invoke();
    }

    void OnTriggerExit2D()
    {
        active = false;
        indicator.SetActive(false);
    }

    private void OnEnable()
    {
        indicator.SetActive(false);
    }

    public void Update()
    {
        if (!active)
        {
            return;
        }

        if (MyCharacterController.instance && MyCharacterController.instance.ignoreInput)
        {
            return;
        }

        if (DialogueUI.Instance.IsOpen || NotebookUI.Instance.IsOpen)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown(KeyCode.Keypad5))
        {
            if (MyCharacterController.instance)
            {
                MyCharacterController.instance.ignoreOnlyLeftRightInput = false;
            }
            NotebookUI.Instance.qDisabled = false;
            if (TextIntro.instance)
            {
                TextIntro.instance.gameObject.SetActive(false);
            }

            onTrigger?.Invoke();
        }
    }
}
