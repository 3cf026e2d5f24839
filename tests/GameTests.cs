/*
 * Plays the example's "Game" scene through scripted input and checks both the printed screen and
 * the state of the scene objects. xUnit builds a new GameTests for each test, so the constructor
 * reloads the scene every time. The helpers then feed commands to Player, and after the last one
 * they return its screen text. Tests assert on substrings of that text or read singletons,
 * components and flags directly. Input, time, scene and flag state live in statics shared across
 * tests, so parallel runs are switched off for the whole assembly.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game in the example's scene "Game", freshly loaded for each test.
/// </summary>
public class GameTests
{
    /// <summary>
    /// LoadScene only marks the scene as pending, and the build happens at the end of a frame, so
    /// one frame has to run before any test can find the scene's objects.
    /// </summary>
    public GameTests()
    {
        SceneManager.Register("Game", GameScene.Build);
        SceneManager.LoadScene("Game");
        Engine.Run(1);
    }

    /// <summary>
    /// Each command must be accepted by Player.Run, and a refused command fails the test with its
    /// own text as the message. Only the screen after the last command is returned, so a check sees
    /// the final state and nothing in between.
    /// </summary>
    static string Play(params string[] commands)
    {
        foreach (var command in commands)
        {
            Assert.True(Player.Run(command), command);
        }
        return Player.Screen();
    }

    static float X(string name) => GameObject.Find(name).transform.position.x;

    static bool Open => DialogueUI.Instance.IsOpen;

    /// <summary>
    /// After the intro (and before the radio call), E at the officer: his lines typed, his three choices shown.
    /// </summary>
    static string TalkToOfficer(int frames = 320) => Play($"wait {frames}", "e", "wait 150", "space", "wait 100");

    /// <summary>
    /// Asks the officer who found the body, then walks into the lady, who starts talking.
    /// </summary>
    static string MeetTheLady(int frames = 320)
    {
        TalkToOfficer(frames);
        // "click 1" asks who found him, and "click 4" then takes the fourth choice, which closes
        // the dialogue. After that, "d 110" walks right until the lady starts talking.
        return Play("click 1", "wait 100", "space", "click 4", "d 110");
    }

    [Fact]
    public void IntroWalksInByItselfThenHandsOver()
    {
        // Sixty frames in, the intro line is on screen, and after 160 frames it has given way to
        // the title.
        Assert.Contains("intro text  \"Rain over the city.\"", Play("wait 60"));
        var screen = Play("wait 100");
        Assert.DoesNotContain("intro text", screen);
        Assert.Contains("title  [title]", screen);
        var cutscene = InitialCutscene.instance;
        Assert.True(cutscene.e_disabled);

        Play("wait 110");
        Assert.False(cutscene.e_disabled);
        Assert.True(cutscene.enabled);
        // The character is walking in under the cutscene's control, with a horizontal speed
        // between 1 and 5.9.
        Assert.InRange(GameObject.Find("character").GetComponent<Rigidbody2D>().velocity.x, 1f, 5.9f);

        Play("wait 60");
        Assert.False(cutscene.enabled);
        Assert.True(cutscene.policeTape.enabled);
        Assert.False(MyCharacterController.instance.ignoreInput);
        // Once the cutscene ends, the tape is enabled, input is handed back and the character has
        // stopped near x = -0.75.
        Assert.InRange(X("character"), -1f, -0.5f);
    }

    [Fact]
    public void WalkingFollowsTheKeysUpToTheTape()
    {
        Play("wait 320");
        float x = X("character");
        var animation = GameObject.Find("animation").transform;
        var animator = GameObject.Find("character").GetComponent<Animator>();
        Play("d 5");
        // Holding D leaves x unchanged here, and it stays unchanged through the officer's dialogue
        // until choice 3 is taken.
        Assert.Equal(x, X("character"));

        Play("e", "wait 150", "space", "wait 100", "d 30");
        Assert.Equal(x, X("character"));

        Play("click 3", "d 30");
        // After choice 3, 30 frames of D move the character 5 units, checked to one decimal.
        Assert.Equal(x + 5, X("character"), 1);
        Assert.Equal(1, animation.localScale.x);
        Assert.True(animator.bools["walk"]);
        Play("wait 1");
        // The walk bool stays set while a key is held and clears one frame after the key is
        // released.
        Assert.False(animator.bools["walk"]);

        Play("a 150");
        Assert.Equal(-1, animation.localScale.x);
        // Walking left flips the sprite to -1, and 150 frames of A end between -9.3 and -9.
        Assert.InRange(X("character"), -9.3f, -9f);
    }

    [Fact]
    public void TriggersShowTheirPromptAndTakeEOrKeypad5()
    {
        Assert.Contains("officer talk\n      E  [E key]", Play("wait 320"));
        // Q is disabled until the first talk with the officer has started.
        Assert.True(NotebookUI.Instance.qDisabled);

        Play("keypad5");
        Assert.True(Open);
        Assert.False(MyCharacterController.instance.ignoreOnlyLeftRightInput);
        Assert.False(NotebookUI.Instance.qDisabled);

        Assert.DoesNotContain("officer talk", Play("wait 150", "space", "wait 100", "click 3", "d 30"));
    }

    [Fact]
    public void TriggersIgnoreEDuringTheIntroDialoguesAndTheNotebook()
    {
        Assert.DoesNotContain("back door", Play("wait 240"));
        Assert.Contains("officer talk", Play("wait 60", "e"));
        Assert.False(Open);

        // The earlier 300 frames plus 19 more bring the wait to 319, near the 320 that a fresh
        // test waits before talking to the officer.
        MeetTheLady(19);
        Assert.DoesNotContain("crime scene view", Play("e"));
        Play("wait 150", "space", "wait 100", "click 2", "q");
        // While the notebook is open, E opens nothing. Closing the notebook with Q lets E open the
        // crime scene view again.
        Assert.DoesNotContain("crime scene view", Play("e"));
        Assert.Contains("crime scene view", Play("q", "e"));
    }

    [Fact]
    public void DoorsSwapTheirBuildingOrLogWithoutOne()
    {
        TalkToOfficer();
        // After choice 3, 66 frames of D reach the building door. Each E then swaps facade and
        // interior in turn, and only one of them shows at a time.
        Assert.Contains("outside  [facade]", Play("click 3", "d 66"));
        var screen = Play("e");
        Assert.Contains("inside  [interior]", screen);
        Assert.DoesNotContain("outside", screen);
        Assert.Contains("outside  [facade]", Play("e"));

        var log = new StringWriter();
        // Debug.Log and LogError write to Console.Error, so replacing it captures the message
        // logged at the door that has no building.
        Console.SetError(log);
        Play("a 96", "e");
        Assert.Contains("!building", log.ToString());
    }

    [Fact]
    public void PeopleTalkOnEOrOnEntry()
    {
        var screen = TalkToOfficer();
        Assert.Contains("text  \"What do we know?\"", screen);
        Assert.DoesNotContain("officer talk", screen);

        Play("click 1", "wait 100", "space");
        // Choice 4 ends the talk, and the officer's prompt comes back.
        Assert.Contains("officer talk", Play("click 4", "wait 100"));
        Assert.False(Open);

        // The lady speaks as soon as the character walks into her, without any E press.
        Assert.Contains("text  \"Oh!", Play("d 110", "wait 10"));
    }

    [Fact]
    public void ActivatorsPlayTheFirstDialogueWhoseFlagIsSetOrNone()
    {
        TalkToOfficer();
        Play("click 3", "d 110");
        // Before the officer has been asked who found the body, walking to the lady starts no
        // dialogue.
        Assert.False(Open);

        Play("a 105", "e", "wait 150", "space", "wait 100", "click 1", "wait 100", "space", "click 4", "d 110", "wait 150", "space", "wait 100", "click 2", "a 105", "e");
        // This long route finishes the officer's and the lady's talks and then returns to the
        // officer. On E he asks who did it.
        Assert.Contains("So, who did it?", Play("wait 100"));
    }

    [Fact]
    public void DialogueTypesEachLineAndShowsWhoSpeaks()
    {
        var screen = Play("wait 331");
        Assert.Contains("other portrait  [Chief portrait]\n", screen);
        // While the Chief speaks, the other portrait is drawn plain and the detective's is tinted
        // gray (0.5).
        Assert.Contains("detective portrait  [Detective portrait] tint (0.50, 0.50, 0.50)", screen);
        Assert.Contains("name  \"Chief\"", screen);
        Assert.Contains("text  \"Detective,\"", Play("wait 20"));
        var text = GameObject.Find("text").GetComponent<TMPro.TMP_Text>();
        Play("wait 150", "space");
        Assert.False(Open);
        // Closing the dialogue clears the typed text and hides the overlay.
        Assert.Equal("", text.text);
        Assert.DoesNotContain("dialogue overlay", Player.Screen());

        screen = Play("e", "wait 150", "space", "wait 5");
        Assert.Contains("other portrait  [Officer portrait] tint (0.50, 0.50, 0.50)", screen);
        // When the detective speaks, the tints swap: the officer is grayed and the detective is
        // plain.
        Assert.Contains("detective portrait  [Detective portrait]\n", screen);
        Assert.Contains("name  \"Detective\"", screen);
        Assert.True(ProgressionFlags.Instance.CheckFlag(StoryFlag.TALKED_COP_Initial));
    }

    [Fact]
    public void TypingPausesOnPunctuationAndSkipsOnSpaceUnlessTheNotebookIsOpen()
    {
        Assert.Contains("text  \"Evening,\"", Play("wait 320", "e", "wait 12"));
        // "Evening," is still all that shows after 12 more frames, because typing pauses after the
        // comma. Pressing space then completes the whole line.
        Assert.Contains("text  \"Evening,\"", Play("wait 12"));
        Assert.Contains("text  \"Evening, detective. The victim is in the alley.\"", Play("space", "wait 10"));

        Play("space", "wait 100", "click 3", "e", "q", "space 40");
        // While the notebook is open, 40 frames of space don't finish the line.
        Assert.DoesNotContain("in the alley.\"", Play("q"));
    }

    [Fact]
    public void ChoicesFollowTheirFlagsAndLeadOnOrClose()
    {
        var screen = TalkToOfficer();
        Assert.Contains("label  \"Who found him?\"", screen);
        Assert.Contains("label  \"That is all.\"", screen);
        Assert.DoesNotContain("Where is she?", screen);
        // At first there are three choices and no fourth button.
        Assert.DoesNotContain("<button 4>", screen);

        Assert.DoesNotContain("choice box", Play("click 1"));
        screen = Play("wait 100", "space", "wait 1");
        Assert.Contains("text  \"A lady found him. She waits up the street.\"", screen);
        Assert.Contains("label  \"Where is she?\"", screen);
        // Once the officer has answered, "Where is she?" appears as a fourth choice, and there is
        // no fifth button.
        Assert.DoesNotContain("<button 5>", screen);

        Play("click 4");
        // Choice 4 now closes the dialogue.
        Assert.False(Open);
    }

    /// <summary>
    /// Gathers the knife, the lady's word and her coin, and hears the officer ask who did it.
    /// </summary>
    static void ReachTheVerdict()
    {
        TalkToOfficer();
        Play("click 2", "wait 100", "space", "click 1", "wait 100", "space", "click 4", "d 110",
            "wait 150", "space", "wait 100", "click 1", "wait 100", "space", "a 105", "e", "wait 100");
    }

    [Fact]
    public void EndingsShowTheirImagesThenRestartOrQuit()
    {
        ReachTheVerdict();
        // At the verdict, choice 1 leads to the bad end and choice 2 to the good end. Both show
        // the ending with Restart as button 1, and Q is disabled while they show.
        var screen = Play("click 1", "wait 200", "space");
        Assert.Contains("bad end  [bad end]", screen);
        Assert.Contains("ending  [ending]", screen);
        Assert.Contains("restart  \"Restart\"  <button 1>", screen);
        Assert.True(NotebookUI.Instance.qDisabled);

        Play("click 1");
        Assert.Equal(-30, X("character"));
        // Restart reloads the scene: the character is back at x = -30 and the knife flag is
        // cleared.
        Assert.False(ProgressionFlags.Instance.CheckFlag(StoryFlag.FOUND_Knife));

        Play("wait 1");
        ReachTheVerdict();
        screen = Play("click 2", "wait 150", "space");
        Assert.Contains("good end  [good end]", screen);
        Assert.DoesNotContain("bad end  [", screen);
        Play("click 2");
        // Quit only sets hasQuit here.
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void CombinationsFollowTheirInputsAndRepeatsOnlyLog()
    {
        Play("wait 1");
        var flags = ProgressionFlags.Instance;
        Assert.True(flags.CheckFlag(StoryFlag.NONE));
        flags.SetFlag(StoryFlag.FOUND_Knife, true);
        flags.SetFlag(StoryFlag.FOUND_Coin, true);
        // Combined flags are worked out from their inputs. The knife and the coin together give
        // LADY_AND_WHISKEY, and adding TALKED_LADY_Initial gives LADY_WHISKEY_POWDER. Clearing the
        // coin drops both.
        Assert.True(flags.CheckFlag(StoryFlag.LADY_AND_WHISKEY));
        Assert.False(flags.CheckFlag(StoryFlag.LADY_WHISKEY_POWDER));
        flags.SetFlag(StoryFlag.TALKED_LADY_Initial, true);
        Assert.True(flags.CheckFlag(StoryFlag.LADY_WHISKEY_POWDER));
        flags.SetFlag(StoryFlag.FOUND_Coin, false);
        Assert.False(flags.CheckFlag(StoryFlag.LADY_AND_WHISKEY));
        Assert.False(flags.CheckFlag(StoryFlag.LADY_WHISKEY_POWDER));

        var log = new StringWriter();
        Console.SetError(log);
        flags.SetFlag(StoryFlag.FOUND_Knife, true);
        flags.SetFlag(StoryFlag.FOUND_Coin, false);
        // Setting a flag that is already set, or clearing one that isn't, only writes a log line.
        Assert.Contains("FOUND_Knife but it was already set", log.ToString());
        Assert.Contains("FOUND_Coin but it wasn't set", log.ToString());
        // The earlier value is kept.
        Assert.True(flags.CheckFlag(StoryFlag.FOUND_Knife));
    }

    [Fact]
    public void NotebookOpensOnQAndTurnsThroughItsPages()
    {
        var screen = Play("wait 320", "q");
        Assert.DoesNotContain("notebook overlay", screen);
        Assert.DoesNotContain("Q hint", screen);
        Play("e", "wait 150", "space", "wait 100", "click 3");
        // Q does nothing until the officer's first talk ends with choice 3, and after that the Q
        // hint appears.
        Assert.Contains("Q hint  [Q key]", Player.Screen());

        screen = Play("q");
        Assert.Contains("front cover  [front cover]", screen);
        Assert.DoesNotContain("back cover", screen);
        screen = Play("d");
        Assert.Contains("right side  \"-A body in the alley. / \"", screen);
        Assert.Contains("left side  \"-The officer guards the tape. / \"", screen);
        Assert.Contains("left image  [alley map]", screen);
        // Opening the notebook shows the front cover. Each D turns a page and plays the page-turn
        // sound, and the first spread carries the alley map.
        Assert.Contains("sfx  plays page turn", screen);
        screen = Play("d");
        Assert.DoesNotContain("lady", screen.Substring(screen.IndexOf("notebook")));
        Assert.DoesNotContain("left image", screen);
        Assert.DoesNotContain("front cover", Play("d", "d"));
        Assert.Contains("front cover", Play("a"));

        ProgressionFlags.Instance.SetFlag(StoryFlag.TALKED_LADY_Initial, true);
        screen = Play("q", "q");
        // Setting the lady's flag adds her entry to the pages.
        Assert.Contains("right side  \"-A lady saw a man run off. / \"", screen);
        Assert.DoesNotContain("coin", screen);
        Assert.Contains("front cover  [front cover]\n", Play("a", "a", "a"));
        Assert.DoesNotContain("notebook overlay", Play("q"));

        Play("q", "d", "d", "d", "d", "q");
        ProgressionFlags.Instance.SetFlag(StoryFlag.TALKED_LADY_Initial, false);
        // The back cover still shows after the flag is cleared, even though it was reached with
        // one more page.
        Assert.Contains("back cover  [back cover]\n", Play("q"));
    }

    [Fact]
    public void CluesShowWhileTheirFlagIsSet()
    {
        Assert.DoesNotContain("clue", TalkToOfficer());
        var screen = Play("click 2", "wait 1");
        Assert.Contains("clue  [knife]", screen);
        Assert.DoesNotContain("[coin]", screen);
        ProgressionFlags.Instance.SetFlag(StoryFlag.FOUND_Knife, false);
        // The clue disappears one frame after its flag is cleared.
        Assert.DoesNotContain("clue", Play("wait 1"));
    }

    [Fact]
    public void CrimeSceneOpensOnEAndClosesByItsReturnButton()
    {
        MeetTheLady();
        Play("wait 150", "space", "wait 100", "click 2");
        Assert.Contains("crime scene view  [crime scene]\n        return  <button 1>", Play("e"));

        Assert.Contains("return  <button 1, can't press>", Play("d 30", "a 10"));
        Assert.Contains("crime scene view", Play("click 1"));
        Play("wait 150", "space", "wait 100", "click 3");
        // Walking makes the return button unpressable, so choice 1 leaves the view open. After the
        // next dialogue ends with choice 3, the button closes the view.
        Assert.DoesNotContain("crime scene view", Play("click 1"));
    }

    [Fact]
    public void MusicSwitchesTracksAndLoops()
    {
        Assert.Contains("music  plays talking\n", Play("wait 1"));
        Assert.Contains("music  plays talking loop\n", Play("wait 300"));
        Assert.Contains("music  plays walking\n", Play("wait 180", "space"));
        Assert.Contains("music  plays walking loop\n", Play("wait 362"));
        // The music opens with the talking track and moves to its loop 300 frames later. When the
        // dialogue ends it switches to walking, then to the walking loop, and E brings talking
        // back.
        Assert.Contains("music  plays talking\n", Play("e"));
    }

    [Fact]
    public void DelayedCallbacksRingTheRadioOnceAndThunderOnRepeat()
    {
        Assert.Contains("name  \"Chief\"", Play("wait 331"));
        var screen = Play("wait 150", "space", "wait 119");
        Assert.False(Open);
        Assert.Contains("lightning  go x1", screen);
        // When the Chief's dialogue closes, lightning strikes once with thunder 1 or 2, and no
        // dialogue opens.
        Assert.Matches("sfx  plays thunder [12]", screen);

        Assert.Contains("lightning  go x2", Play("wait 600"));
        // 600 frames later a second strike comes, and still no dialogue opens.
        Assert.False(Open);
    }

    [Fact]
    public void LightSwingsParallaxFollowsAndFramesAreCapped()
    {
        Play("wait 320");
        var light = GameObject.Find("street light").GetComponent<Light2D>();
        var color = light.color;
        Play("wait 30");
        Assert.NotEqual(color, light.color);
        Assert.InRange(light.color.r, 0.3f, 1f);
        // The background moves at half the character's x with the opposite sign. For example, a
        // character at -0.75 puts the background at 0.375.
        Assert.Equal(-X("character") * 0.5f, X("background"), 2);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(1, QualitySettings.vSyncCount);
    }
}
