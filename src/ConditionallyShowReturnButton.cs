/*
 * Each frame, lets the button be clicked only while no dialogue is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConditionallyShowReturnButton : MonoBehaviour
{
    [SerializeField]
    public Button button;

    void Update()
    {
        button.interactable = !DialogueUI.Instance.IsOpen;
    }
}
