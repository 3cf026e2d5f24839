// The scene "Game", built in code as the engine's scene file would: the objects, their scripts and
// fields, small story data and blank placeholder art.
using System.Collections.Generic;
using System.Reflection;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>
    /// Builds the scene inactive, sets the fields, then activates it.
    /// </summary>
    public static void Build()
    {
        var game = new GameObject("Game");
        // With the root inactive, each later AddComponent finds activeInHierarchy false, so no
        // Awake or OnEnable runs before With has filled the fields. They all fire together at the
        // final SetActive(true).
        game.SetActive(false);

        // Characters are plain objects made with new and filled by With, not components of any
        // scene object. Each gets a portrait sprite named after it, such as "Officer portrait".
        var detective = Person("Detective");
        var officer = Person("Officer");
        var lady = Person("Lady");
        var chief = Person("Chief");

        // Blocks are built leaves first, because a choice stores the block it leads to when it is
        // made and a local can't be used before its declaration. Each pair after the lines sets
        // one more field of the block by name.
        var radioCall = Block(null, StoryFlag.NONE, Lines(chief, "Detective, a body in the alley. Talk to the officer."), "playWalkingAfterEnd", true);
        var copWho = Block(officer, StoryFlag.TALKED_COP_Enter_Room, Lines(officer, "A lady found him. She waits up the street."), "returnToPreviousChoices", true);
        var copWhere = Block(officer, StoryFlag.NONE, Lines(officer, "Past the house, under the lamp."));
        // The knife and coin blocks set FOUND_Knife and FOUND_Coin as their unlocksFlag, and those
        // two flags are the inputs of the first story combination further down.
        var copKnife = Block(officer, StoryFlag.FOUND_Knife, Lines(officer, "Only this knife, by the body."), "returnToPreviousChoices", true);
        // Lines pairs these four arguments into an officer line and then a detective line. The
        // second choice requires TALKED_COP_Enter_Room, the flag copWho sets, and the last choice
        // leaves nextDialogueBlock null.
        var copIntro = Block(officer, StoryFlag.TALKED_COP_Initial, Lines(officer, "Evening, detective. The victim is in the alley.", detective, "What do we know?"),
            "playTalkingAtBeginning", true, "choices", new[]
            {
                Choice(StoryFlag.NONE, "Who found him?", copWho),
                Choice(StoryFlag.TALKED_COP_Enter_Room, "Where is she?", copWhere),
                Choice(StoryFlag.NONE, "Any weapon?", copKnife),
                Choice(StoryFlag.NONE, "That is all.", null),
            });
        var goodEnd = Block(officer, StoryFlag.NONE, Lines(officer, "We caught him. Well done, detective!"), "isGoodEnd", true);
        var badEnd = Block(officer, StoryFlag.NONE, Lines(officer, "The baker was home all night. You are off the case."), "isBadEnd", true);
        // The good ending's choice requires LADY_WHISKEY_POWDER, which no block sets as
        // unlocksFlag. It is named only as the output of the second story combination, whose
        // inputs lead back to the knife and coin blocks through LADY_AND_WHISKEY and to
        // ladyIntro's TALKED_LADY_Initial.
        var copAfter = Block(officer, StoryFlag.TALKED_COP_Both, Lines(officer, "So, who did it?"), "choices", new[]
        {
            Choice(StoryFlag.NONE, "The baker!", badEnd),
            Choice(StoryFlag.LADY_WHISKEY_POWDER, "The man who lost this coin.", goodEnd),
            Choice(StoryFlag.NONE, "Not yet.", null),
        });
        var ladyCoin = Block(lady, StoryFlag.FOUND_Coin, Lines(lady, "Only this coin. Take it."));
        var ladyIntro = Block(lady, StoryFlag.TALKED_LADY_Initial, Lines(lady, "Oh! I saw a man run off, right there!", detective, "Did he drop anything?"),
            "playWalkingAfterEnd", true, "choices", new[] { Choice(StoryFlag.NONE, "Show me.", ladyCoin), Choice(StoryFlag.NONE, "Goodbye.", null) });

        // Obj writes x as a world position, so the child "animation" is given the same -30 rather
        // than an offset. The value -30 also matches the cutscene's characterStartPosition.
        var character = Obj("character", game, -30);
        var animation = Obj("animation", character, -30);
        Picture(animation, "detective");
        Add<Rigidbody2D>(character);
        Add<BoxCollider2D>(character, "size", new Vector2(1, 2));
        // Add<Animator> runs first because it is an argument, so the components end up ordered
        // Rigidbody2D, BoxCollider2D, Animator, MyCharacterController. The returned Animator
        // becomes m_animator.
        Add<MyCharacterController>(character, "m_animator", Add<Animator>(character), "m_animationTR", animation.transform, "speed", 10f);
        Add<CinemachineVirtualCamera>(Obj("Virtual Camera", game));
        // The tape's box is not a trigger, so the physics step won't move the character's body to
        // a spot where it overlaps the tape at x=-10.
        var tape = Obj("police tape 2", game, -10);
        Picture(tape, "police tape");
        Add<BoxCollider2D>(tape, "size", new Vector2(0.5f, 4));

        var introText = Obj("intro text", game);
        Add<TextIntro>(introText);
        // This TMP_Text is the same label the typewriter on this object receives as
        // autoRunTextLabel. It holds the whole intro line from the start.
        var introLabel = Add<TMP_Text>(introText, "text", "Rain over the city. A man lies dead in the alley, and the night is young.");
        Add<TypewriterEffect>(introText, "autoRun", true, "autoRunTextLabel", introLabel);
        var title = Obj("title", game);
        Picture(title, "title");
        // The title starts inactive, so its Image doesn't print and nothing on it wakes at
        // activation. The cutscene holds it as titleImage.
        title.SetActive(false);
        Add<InitialCutscene>(Obj("intro", game), "textObject", introText, "titleImage", title,
            "characterStartPosition", new Vector3(-30, 0, 0), "characterTargetPosition", Vector3.zero);

        var officerObject = Obj("officer", game);
        Picture(officerObject, "officer");
        // Trigger puts a trigger box 3 wide at x=0 under the officer, with an "E" child handed to
        // its CharacterTrigger. The talk components go on this child, not on the officer object
        // itself.
        var officerTalk = Trigger("officer talk", officerObject, 0, 3);
        // The first entry, copAfter, is keyed to TALKED_LADY_Initial, the flag ladyIntro sets as
        // unlocksFlag. The second, copIntro, is keyed to NONE.
        Add<DialogueActivator>(officerTalk, "dialogues", new[] { Talk(StoryFlag.TALKED_LADY_Initial, copAfter), Talk(StoryFlag.NONE, copIntro) });
        // MANUAL here against AUTOMATIC on the lady is the only difference in how the two
        // DialogOnTrigger components are set. Only the officer also gets a DialogOnTriggerEnabler.
        Add<DialogOnTrigger>(officerTalk, "type", DialogTriggerType.MANUAL);
        Add<DialogOnTriggerEnabler>(officerTalk);
        var building = Obj("building", game, 10);
        var inside = Obj("inside", building, 10);
        Picture(inside, "interior");
        var outside = Obj("outside", building, 10);
        Picture(outside, "facade");
        // The building and both of its picture children sit at x=10, and Building holds the two
        // children by reference.
        Add<Building>(building, "inside", inside, "outside", outside);
        // The door trigger is a child of the building at x=10, 2 wide, while the back door further
        // down hangs directly off the root at x=-6.
        Add<BuildingDoor>(Trigger("door", building, 10, 2));
        // The crime scene spot (4 wide) and the lady (3 wide) share x=18.
        Add<CrimeSceneUITrigger>(Trigger("crime scene spot", game, 18, 4));
        var ladyObject = Trigger("lady", game, 18, 3);
        Picture(ladyObject, "lady");
        // The lady's only entry is keyed to TALKED_COP_Enter_Room, the flag copWho sets.
        Add<DialogueActivator>(ladyObject, "dialogues", new[] { Talk(StoryFlag.TALKED_COP_Enter_Room, ladyIntro) });
        Add<DialogOnTrigger>(ladyObject, "type", DialogTriggerType.AUTOMATIC);
        Add<BuildingDoor>(Trigger("back door", game, -6, 2));
        var radio = Obj("radio", game);
        var radioActivator = Add<DialogueActivator>(radio, "dialogues", new[] { Talk(StoryFlag.NONE, radioCall) });
        // Event wraps the method group in a UnityEvent with one listener bound to this very
        // activator. Unlike the lightning timer, this timer sets updateOnce.
        Add<DelayUpdateCallback>(radio, "updateOnce", true, "currUpdateTime", 5.5f, "callback", Event(radioActivator.StartDialogueIfThereISNothingPlaying));

        Add<ProgressionFlags>(Obj("story", game), "combinations", new[]
        {
            new StoryFlagCombination { inputs = new[] { StoryFlag.FOUND_Knife, StoryFlag.FOUND_Coin }, output = StoryFlag.LADY_AND_WHISKEY },
            new StoryFlagCombination { inputs = new[] { StoryFlag.LADY_AND_WHISKEY, StoryFlag.TALKED_LADY_Initial }, output = StoryFlag.LADY_WHISKEY_POWDER },
        });
        var music = Obj("music", game);
        Add<AudioSource>(music);
        Add<MusicPLayer>(music, "audioClips", new List<AudioClip>
        {
            new AudioClip("walking", 6), new AudioClip("walking loop", 4), new AudioClip("talking", 4), new AudioClip("talking loop", 3),
        });
        var sfx = Obj("sfx", game);
        Add<AudioSource>(sfx);
        // Sound fills a SimpleAudioEvent, whose Play picks clips[Random.Range(0, clips.Length)].
        // For thunder, Random.Range(0, 2) gives 0 or 1 because the integer maximum is exclusive,
        // while pageTurn's single clip is always index 0.
        var sfxManager = Add<SFXManager>(sfx, "thunder", Sound(new AudioClip("thunder 1", 2), new AudioClip("thunder 2", 3)), "pageTurn", Sound(new AudioClip("page turn", 0.5f)));
        var lightning = Obj("lightning", game);
        Add<Animator>(lightning);
        Add<LightningFX>(lightning);
        // This timer's callback is the PlayThunder of the SFX manager made above. It sets
        // maxUpdateTime and leaves updateOnce unset.
        Add<DelayUpdateCallback>(lightning, "maxUpdateTime", 10f, "currUpdateTime", 10f, "callback", Event(sfxManager.PlayThunder));
        var streetLight = Obj("street light", game);
        Add<Light2D>(streetLight);
        Add<LightColorChanger>(streetLight, "color1", new Color(1, 0.8f, 0.5f), "color2", new Color(0.3f, 0.3f, 0.6f));
        var background = Obj("background", game);
        Picture(background, "city");
        // Paralax gets the character's transform as target and 0.5 as mul. The screen printer
        // shows x for Paralax objects just as it does for bodies.
        Add<Paralax>(background, "target", character.transform, "mul", 0.5f);
        Add<FPSLimiter>(Obj("settings", game));

        var hud = Obj("hud", game);
        var qHint = Obj("Q hint", hud);
        // Picture returns the Image it adds, so the hint's graphic is the Image on its own object.
        Add<ConditionallyHideQForNotebook>(qHint, "graphic", Picture(qHint, "Q key"));
        // The found-items container and its clue template get RectTransforms. The clue is turned
        // off after its Image is added, and FoundItemsUI receives its transform as the template
        // and the container's own transform as the container.
        var foundItems = Obj("found items", hud, 0, true);
        var clue = Obj("clue", foundItems, 0, true);
        Picture(clue, "blank");
        clue.SetActive(false);
        Add<FoundItemsUI>(foundItems, "foundItemTemplate", clue.transform, "foundItemContainer", foundItems.transform, "foundItems", new[]
        {
            new FoundItem { Condition = StoryFlag.FOUND_Knife, Image = new Sprite("knife") },
            new FoundItem { Condition = StoryFlag.FOUND_Coin, Image = new Sprite("coin") },
        });

        var crimeSceneUI = Obj("crime scene ui", hud);
        var crimeScene = Obj("crime scene view", crimeSceneUI);
        Picture(crimeScene, "crime scene");
        var holder = Add<CrimeSceneUIHolder>(crimeSceneUI, "crimeScene", crimeScene);
        var returnButton = Obj("return", crimeScene);
        // The lambda captures holder, so a click calls ShowCrimeScene(false) on the UI holder made
        // above. The Button is added inline and becomes the button field of
        // ConditionallyShowReturnButton.
        Add<ConditionallyShowReturnButton>(returnButton, "button", Add<Button>(returnButton, "onClick", Event(() => holder.ShowCrimeScene(false))));
        // The view is deactivated only after its return button exists, so the button is hidden
        // along with it. The screen printer skips an inactive object's whole subtree.
        crimeScene.SetActive(false);

        var notebook = Obj("notebook", hud);
        var notebookOverlay = Obj("notebook overlay", notebook);
        var frontCover = Obj("front cover", notebookOverlay);
        Picture(frontCover, "front cover");
        var backCover = Obj("back cover", notebookOverlay);
        Picture(backCover, "back cover");
        var page = Obj("page", notebookOverlay);
        // Only the first page gets an image, only the second sets a condition
        // (TALKED_LADY_Initial), and the third's left side is the empty array that Notes() gives.
        Add<NotebookUI>(notebook, "notebookOverlay", notebookOverlay, "pagesParent", page, "frontCover", frontCover, "backCover", backCover,
            "rightSideText", Label("right side", page), "leftSideText", Label("left side", page), "leftSideImage", Picture(Obj("left image", page), "blank"), "pages", new[]
            {
                With(new NotebookPage(), "image", new Sprite("alley map"),
                    "rightLines", Notes(StoryFlag.NONE, "A body in the alley.", StoryFlag.FOUND_Knife, "A knife by the body."),
                    "leftLines", Notes(StoryFlag.TALKED_COP_Initial, "The officer guards the tape.")),
                With(new NotebookPage(), "condition", StoryFlag.TALKED_LADY_Initial,
                    "rightLines", Notes(StoryFlag.NONE, "A lady saw a man run off."), "leftLines", Notes(StoryFlag.FOUND_Coin, "He dropped a coin.")),
                With(new NotebookPage(), "rightLines", Notes(StoryFlag.LADY_WHISKEY_POWDER, "The man with the coin did it."), "leftLines", Notes()),
            });

        var dialogue = Obj("dialogue", hud);
        var dialogueOverlay = Obj("dialogue overlay", dialogue);
        var choiceBox = Obj("choice box", dialogueOverlay, 0, true);
        var choices = Obj("choices", choiceBox, 0, true);
        var choiceTemplate = Obj("choice", choices, 0, true);
        ((RectTransform)choiceTemplate.transform).sizeDelta = new Vector2(200, 30);
        Add<Button>(choiceTemplate);
        Label("label", choiceTemplate);
        // The template starts inactive with its Button and label child already attached, and the
        // choice box is turned off too.
        choiceTemplate.SetActive(false);
        choiceBox.SetActive(false);
        var endButtons = Obj("end buttons", dialogue);
        var quitGame = Add<QuitGame>(endButtons);
        // Label returns the TMP_Text, so .gameObject puts each Button on the label's own object.
        // Both buttons call methods of the one QuitGame on the end-buttons object.
        Add<Button>(Label("restart", endButtons, "Restart").gameObject, "onClick", Event(quitGame.RestartTheGame));
        Add<Button>(Label("quit", endButtons, "Quit").gameObject, "onClick", Event(quitGame.QuitTheGame));
        endButtons.SetActive(false);
        // The three ending images sit on active objects, but Hidden disables their Image, so the
        // screen prints none of them while disabled.
        Add<DialogueUI>(dialogue, "dialogueOverlay", dialogueOverlay, "detective", detective, "endButtons", endButtons,
            "otherCharacterImage", Picture(Obj("other portrait", dialogueOverlay), "blank"), "detectiveImage", Picture(Obj("detective portrait", dialogueOverlay), "blank"),
            "nameText", Label("name", dialogueOverlay), "mainText", Label("text", dialogueOverlay),
            "endingBG", Hidden("ending", dialogue), "goodEnd", Hidden("good end", dialogue), "badEnd", Hidden("bad end", dialogue));
        Add<ChoiceHandler>(dialogue, "choiceBox", choiceBox.transform, "choiceButtonTemplate", choiceTemplate.transform, "choiceContainer", choices.transform);
        // This second TypewriterEffect, on the dialogue object, gets no fields, unlike the intro
        // one, which is set to autoRun.
        Add<TypewriterEffect>(dialogue);

        // Activation makes the engine send Awake and then OnEnable to each behaviour under an
        // active object in turn, parents before children and components in the order added.
        // Objects turned off above stay unawoken, and Start waits for the first frame that runs.
        game.SetActive(true);
    }

    /// <summary>
    /// x is written after parenting and straight into position, so it is a world x, not an offset
    /// from the parent. Passing typeof(RectTransform) to the constructor is how rect picks a
    /// RectTransform.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, float x = 0, bool rect = false)
    {
        var gameObject = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        gameObject.transform.parent = parent.transform;
        gameObject.transform.position = new Vector3(x, 0, 0);
        return gameObject;
    }

    /// <summary>
    /// Sets fields by name, private ones too, as the engine's loader does.
    /// </summary>
    static T With<T>(T target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
        {
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
        }
        return target;
    }

    static T Add<T>(GameObject gameObject, params object[] fields) where T : Component, new()
    {
        // The component is added first and filled second. Under an active parent it would already
        // have had Awake and OnEnable with empty fields.
        return With(gameObject.AddComponent<T>(), fields);
    }

    static Image Picture(GameObject gameObject, string sprite) => Add<Image>(gameObject, "sprite", new Sprite(sprite));

    static Image Hidden(string name, GameObject parent)
    {
        // The sprite is named after the object, and the Image is disabled rather than the object,
        // so the object itself stays active.
        var image = Picture(Obj(name, parent), name);
        image.enabled = false;
        return image;
    }

    /// <summary>
    /// text defaults to "", which the screen printer leaves out, so a new label prints nothing.
    /// </summary>
    static TMP_Text Label(string name, GameObject parent, string text = "") => Add<TMP_Text>(Obj(name, parent), "text", text);

    /// <summary>
    /// A trigger area with its hidden "E" indicator.
    /// </summary>
    static GameObject Trigger(string name, GameObject parent, float x, float width)
    {
        var trigger = Obj(name, parent, x);
        // The box is always 2 high with the given width, and the "E" child is placed at the same
        // world x as the trigger.
        Add<BoxCollider2D>(trigger, "isTrigger", true, "size", new Vector2(width, 2));
        var indicator = Obj("E", trigger, x);
        Picture(indicator, "E key");
        Add<CharacterTrigger>(trigger, "indicator", indicator);
        return trigger;
    }

    static UnityEvent Event(UnityAction action)
    {
        // Each UnityEvent built here starts with exactly one listener.
        var unityEvent = new UnityEvent();
        unityEvent.AddListener(action);
        return unityEvent;
    }

    static SimpleAudioEvent Sound(params AudioClip[] clips) => With(new SimpleAudioEvent(), "clips", clips);

    static Character Person(string name) => With(new Character(), "characterName", name, "characterPortrait", new Sprite(name + " portrait"));

    static ConditionalDialogue Talk(StoryFlag flag, DialogueBlock block) => new ConditionalDialogue { Flag = flag, DialogueBlock = block };

    static DialogueChoice Choice(StoryFlag flag, string text, DialogueBlock next)
    {
        return With(new DialogueChoice(), "requiredFlag", flag, "thumbnailLine", text, "nextDialogueBlock", next);
    }

    static DialogueBlock Block(Character other, StoryFlag unlocks, DialogueLine[] lines, params object[] fields)
    {
        // The three fixed fields are set first and the extra pairs after, so an extra pair naming
        // one of them would override it.
        return With(With(new DialogueBlock(), "otherCharacter", other, "unlocksFlag", unlocks, "lines", lines), fields);
    }

    /// <summary>
    /// Speaker and text pairs.
    /// </summary>
    static DialogueLine[] Lines(params object[] speakerAndText)
    {
        // Integer division drops an unpaired last argument, so five arguments make two lines. Each
        // speaker must be a Character and each text a string, or SetValue throws.
        var lines = new DialogueLine[speakerAndText.Length / 2];
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i] = With(new DialogueLine(), "speaker", speakerAndText[2 * i], "text", speakerAndText[2 * i + 1]);
        }
        return lines;
    }

    /// <summary>
    /// Condition and text pairs.
    /// </summary>
    static NotebookLine[] Notes(params object[] conditionAndText)
    {
        var lines = new NotebookLine[conditionAndText.Length / 2];
        for (int i = 0; i < lines.Length; i++)
        {
            // This uses the same pairing as Lines, but the casts throw at once if a pair is out of
            // order. Notes() with no arguments gives an empty array.
            lines[i] = new NotebookLine { Condition = (StoryFlag)conditionAndText[2 * i], Text = (string)conditionAndText[2 * i + 1] };
        }
        return lines;
    }
}
