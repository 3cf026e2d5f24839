/*
 * Plays the opening walk-in. Start locks player input, disables the police tape collider and
 * places the character; Update then moves the character toward a target point every frame. Within
 * 15 units it swaps the text for the title image. Within 4 it slows the walk and re-enables E
 * interaction. Within 1 it stops the character, restores input and the tape, and disables itself.
 */
using Cinemachine;
using UnityEngine;

public class InitialCutscene : MonoBehaviour
{
    MyCharacterController myCharacterController;
    CinemachineVirtualCamera cinemachineVirtualCamera;
    public BoxCollider2D policeTape;
    public GameObject textObject;
    public GameObject titleImage;
    public Vector3 characterTargetPosition;
    public Vector3 characterStartPosition;
    float characterSpeed = 0.6f;

    public static InitialCutscene instance;

    public bool skipIntro;
    public bool e_disabled;


    // Start is called before the first frame update
    void Start()
    {
        skipIntro = false;

        e_disabled = true;

        instance = this;

        myCharacterController = GameObject.Find("character").GetComponent<MyCharacterController>();
        cinemachineVirtualCamera = GameObject.Find("Virtual Camera").GetComponent<CinemachineVirtualCamera>();
        policeTape = GameObject.Find("police tape 2").GetComponent<BoxCollider2D>();
        policeTape.enabled = false;

        myCharacterController.ignoreInput = true;
        myCharacterController.ignoreOnlyLeftRightInput = true;

        myCharacterController.transform.position = characterStartPosition;
    }

    // Update is called once per frame
    void Update()
    {
        myCharacterController.Move(characterSpeed);        
        float dist = Vector3.Distance(myCharacterController.transform.position, characterTargetPosition);

        if (dist < 15f)
        {
            textObject.SetActive(false);
            titleImage.SetActive(true);
        }
        if (dist < 4)
        {
            // Speed scales with the remaining distance: it matches the starting 0.6 at 4 units and
            // drops to 0.45 at 3, which eases the character in.
            characterSpeed = dist * 0.15f;

            e_disabled = false;
        }

        if (dist < 1)
        {
            characterSpeed = 0f;
            myCharacterController.Stop();

            titleImage.SetActive(true);
            // Disabling the component ends Update, so this block runs once.
            // ignoreOnlyLeftRightInput stays set until a CharacterTrigger key press clears it.
            this.enabled = false;
            policeTape.enabled = true;
            myCharacterController.ignoreInput = false;
        }
    }
}
