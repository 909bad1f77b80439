// One test a job of the game, played through the example's scenes and commands.
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts from a new Play, which points the saved settings at a new file and resets the
/// game's statics; both are process-wide, so the collection attribute in Play.cs makes these tests
/// run one after another.
/// </summary>
public class JobTests
{
    // A row along +z to a goal, and the round of example/demo.txt with a turn and a link.
    static readonly string[] Row = { "block 0 0 0", "block 0 0 1", "block 0 0 2 goal", "character 0 1 0" };
    /// <summary>
    /// No block stands at x 3, and the blocks at x 4 and 5 are one level up, so the cube can only
    /// reach the goal 5 1 2 over a link; block 1 0 2 is a wall.
    /// </summary>
    static readonly string[] Round = { "block 0 0 0", "block 0 0 1", "block 0 0 2", "block 1 0 2 wall", "block 2 0 2",
        "block 4 1 2", "block 5 1 2 goal", "character 0 1 0" };

    /// <summary>
    /// The layout lines go to Play's constructor, which runs them as commands ahead of the load;
    /// the stage number has to be set after that constructor, because it zeroes it, and before the
    /// load.
    /// </summary>
    static Play Stage(string[] layout, params string[] lines)
    {
        var play = new Play(layout);
        // The stage select leaves the chosen stage here.
        StageSelect._StageNum = 1;
        return play.Do("load Stage1", "wait 0.1").Do(lines);
    }

    [Fact]
    public void TitleFadesInFlashesTheStartButtonAndStartsTheStageSelect()
    {
        // At 0.5 s the fade panel is partway through its fade; by 1.1 s the panel is gone and the
        // start button's alpha has moved away from the sampled value.
        var play = new Play("load StartScene", "wait 0.5");
        Assert.InRange(Play.Get<Image>("FadePanel").color.a, 0.3f, 0.7f);
        float flash = Play.Get<Image>("StartButton").color.a;
        play.Do("wait 0.6");
        Assert.Null(GameObject.Find("FadePanel"));
        Assert.NotEqual(flash, Play.Get<Image>("StartButton").color.a);
        play.Do("wait 2", "click StartButton", "wait 1.5");
        Assert.NotNull(GameObject.Find("FadePanel"));
        Assert.Contains("[sound] one shot se_start", play.Text);
        Assert.Equal("StageChooseScene", EngineHost.CurrentScene);
    }

    [Fact]
    public void TitleOptionMenuPausesComesBackAndGoesToTheMenu()
    {
        var play = new Play("load StartScene", "wait 0.1", "click OptionButton");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(CharacterInfomation._isCharacterStop);
        Assert.NotNull(GameObject.Find("MenuButton"));
        play.Do("click BackButton");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("BackButton"));
        // Leaving through the menu must also put the time scale back to 1, otherwise anything
        // driven by scaled time in the next scene would stay stopped.
        play.Do("click OptionButton", "click MenuButton", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("StageChooseScene", EngineHost.CurrentScene);
    }

    [Fact]
    public void SoundButtonFlipsTheSavedSettingIconAndMusicAndEffectsFollowIt()
    {
        var play = new Play("load StartScene", "wait 0.1");
        Assert.Contains("[sound] play bgm_start", play.Text);
        Assert.Equal("sound_on", Play.Sprite("SoundButton"));
        // SoundEffectButton 0 is called after each sound click, so the effect check follows the
        // setting that was just saved; with sound off it must print nothing.
        play.Do("click SoundButton", "call SoundEffectScript.SoundEffectButton 0");
        Assert.Equal(0, PlayerPrefs.GetInt("SoundInfo"));
        Assert.Equal("sound_off", Play.Sprite("SoundButton"));
        Assert.Contains("[sound] stop bgm_start", play.Text);
        Assert.DoesNotContain("se_button", play.Text);
        // Once sound is back on, effect 0 prints se_button, and two calls to effect 2 must put
        // se_clear in the whole output exactly once.
        play.Do("click SoundButton", "call SoundEffectScript.SoundEffectButton 0",
            "call SoundEffectScript.SoundEffectButton 2", "call SoundEffectScript.SoundEffectButton 2");
        Assert.Equal("sound_on", Play.Sprite("SoundButton"));
        Assert.Contains("[sound] one shot se_button", play.Text);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(play.Text, "one shot se_clear"));
    }

    [Fact]
    public void StageSelectNumbersTheButtonsAndMarksThemFromTheSavedClears()
    {
        // The clears are saved before the stage select loads, so the buttons read them on start;
        // with stage 7 as the chosen stage, the scrollbar opens at 0.2.
        var play = new Play();
        for (int i = 1; i <= 7; i++)
        {
            PlayerPrefs.SetInt("ClearInfoStage" + i, 1);
        }
        StageSelect._StageNum = 7;
        play.Do("load StageChooseScene", "wait 0.1");
        Assert.Equal("12", GameObject.Find("StageButton12").GetComponentInChildren<Text>().text);
        Assert.Equal(0.2f, Play.Get<Scrollbar>("Scrollbar").value);
        Assert.Equal("cube_cleared", Play.Sprite("StageButton7"));
        Assert.Equal("cube_open", Play.Sprite("StageButton8"));
        Assert.Equal("cube_gate", Play.Sprite("StageButton10"));
        Assert.Equal("cube_lock", Play.Sprite("StageButton11"));
    }

    [Fact]
    public void StageButtonFadesOutToItsStageAndALockedOneDoesNothing()
    {
        // A fresh save leaves stage 6 locked, so its click keeps the stage select in place even
        // after a wait long enough for a fade-out.
        var play = new Play("load StageChooseScene", "wait 1.1", "click StageButton6", "wait 1.5");
        Assert.Equal("StageChooseScene", EngineHost.CurrentScene);
        // A second button during the fade-out is ignored and leaves the stage number alone.
        play.Do("click StageButton3", "click StageButton2", "wait 0.5");
        Assert.InRange(Play.Get<Image>("FadePanel").color.a, 0.3f, 0.7f);
        play.Do("wait 1");
        Assert.Equal("Stage3", EngineHost.CurrentScene);
        Assert.Equal(3, StageSelect._StageNum);
    }

    [Fact]
    public void TutorialFingerMovesToTheStartButtonLoopsAndHidesOnATap()
    {
        // Half a second into the stage the tutorial finger sits right and low; 0.6 s later it has
        // moved left.
        var play = Stage(Row, "wait 0.5");
        Vector3 finger = GameObject.Find("Finger").transform.position;
        Assert.True(finger.x > 400f && finger.y < 300f);
        play.Do("wait 0.6");
        Assert.True(GameObject.Find("Finger").transform.position.x < finger.x);
        play.Do("click TutorialPanel");
        Assert.Null(GameObject.Find("TutorialPanel"));
    }

    [Fact]
    public void CubeRollsBlockByBlockTurnsAtTheEndAndMarksTheBlocksItStoodOn()
    {
        // Without the StopButton click the cube stays on its start block, while the goal, wall and
        // plain blocks already show their colours.
        Stage(Round, "wait 1");
        Play.Near(new Vector3(0f, 1f, 0f), Play.Cube);
        Assert.Equal(PlaySceneDataBase.ConstValue.GOAL_BLOCK_COLOR, Play.Colour("Block_5_1_2"));
        Assert.Equal(PlaySceneDataBase.ConstValue.WALL_BLOCK_COLOR, Play.Colour("Block_1_0_2"));
        Assert.Equal(PlaySceneDataBase.ConstValue.STANDARD_BLOCK_COLOR, Play.Colour("Block_0_0_2"));
        // A second Stage call builds a fresh Play; 3.8 s after the click the cube is near 1 1 2
        // and facing +x, block 0 0 2 is marked as stood on, and 2 0 2 is not yet reached.
        Stage(Round, "click StopButton", "wait 3.8");
        Play.Near(new Vector3(1f, 1f, 2f), Play.Cube, 0.3f);
        Play.Near(Vector3.right, GameObject.Find("Character").transform.forward);
        Assert.Equal(PlaySceneDataBase.ConstValue.ALREADY_BLOCK_COLOR, Play.Colour("Block_0_0_2"));
        Assert.Equal(PlaySceneDataBase.ConstValue.STANDARD_BLOCK_COLOR, Play.Colour("Block_2_0_2"));
    }

    [Fact]
    public void DragLinksBlocksThatLookJoinedSetsTheCameraOnTheLineAndTheCubeCrosses()
    {
        // After one second, a drag of -360, -60 links block 2 0 2 with block 4 1 2 in both
        // directions, X on the low block and x on the high one, while 0 0 2 stays unlinked.
        var play = Stage(Round, "click StopButton", "wait 1", "drag -360 -60");
        StageBlockInfomation low = Play.Block("Block_2_0_2");
        Assert.Equal('X', low._conectionBlockInfomation.moveType);
        Assert.Equal("Block_4_1_2", low._conectionBlockInfomation.target.name);
        Assert.Equal('x', Play.Block("Block_4_1_2")._conectionBlockInfomation.moveType);
        Assert.False(Play.Block("Block_0_0_2")._isConection);
        Vector3 line = GameObject.Find("Main Camera").transform.position - GameObject.Find("CameraCenter").transform.position;
        Play.Near(new Vector3(1f, 1f, 0f).normalized, line.normalized);
        play.Do("wait 6");
        // Six seconds later the cube rides at about y 2 with x at 4 or more, on top of the raised
        // blocks, so it has crossed the gap at x 3.
        Assert.InRange(Play.Cube.y, 1.9f, 2.3f);
        Assert.True(Play.Cube.x >= 4f);
    }

    [Fact]
    public void CameraTurnsWithADragButNotWhileAButtonIsHeld()
    {
        // The camera position is sampled after the held-button drag; only the drag after
        // CameraMove false has to move it, and the camera must still face CameraCenter.
        var play = Stage(Row, "call PlaySceneButtonAction.CameraMove true", "drag 100 0");
        Transform camera = GameObject.Find("Main Camera").transform;
        Vector3 before = camera.position;
        play.Do("call PlaySceneButtonAction.CameraMove false", "drag 100 0");
        Assert.NotEqual(before, camera.position);
        Vector3 centre = GameObject.Find("CameraCenter").transform.position;
        Play.Near((centre - camera.position).normalized, camera.forward);
    }

    [Fact]
    public void SurfaceBlockTurnsEveryBlockAndCarriesTheCube()
    {
        // The surface block 0 0 1 carries a turn of 0 0 90; 3.5 s after the click, the blocks on
        // either side of it carry that rotation too.
        var play = Stage(new[] { "block 0 0 0", "block 0 0 1 surface 0 0 90", "block 0 0 2", "character 0 1 0" },
            "click StopButton", "wait 3.5");
        Assert.Equal(new Vector3(0f, 0f, 90f), GameObject.Find("Block_0_0_0").transform.eulerAngles);
        Assert.Equal(new Vector3(0f, 0f, 90f), GameObject.Find("Block_0_0_2").transform.eulerAngles);
        // The cube now rolls on the blocks' side, its up turned to -x.
        Play.Near(new Vector3(-1f, 0f, 0f), GameObject.Find("Character").transform.up);
        Assert.InRange(Play.Cube.x, -1.25f, -0.95f);
        // The cube has been carried round with the turn but is left with no parent afterwards.
        Assert.Null(GameObject.Find("Character").transform.parent);
    }

    [Fact]
    public void GoalPlaysTheClearSoundShowsTheClearPanelSavesAndStopsTheCube()
    {
        // In Row the cube is on the goal 0 0 2 within 2.6 s, and by then the clear has already
        // been written to the file named by PLAYERPREFS_FILE.
        var play = Stage(Row, "click StopButton", "wait 2.6");
        Assert.Contains("[sound] one shot se_clear", play.Text);
        Assert.NotNull(GameObject.Find("ClearImage"));
        Assert.Null(GameObject.Find("StopButton"));
        Assert.Null(GameObject.Find("SpeedButton"));
        Assert.Null(GameObject.Find("OptionButton"));
        Assert.Contains("ClearInfoStage1=1", File.ReadAllText(System.Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")));
        Assert.True(CharacterInfomation._isCharacterStop);
        Play.Near(new Vector3(0f, 1f, 2f), Play.Cube);
    }

    [Fact]
    public void ClearImageFadesThenHomeAndNextAppearAndLeadOn()
    {
        var play = Stage(Row, "click StopButton", "wait 3.5");
        Assert.Equal(1f, Play.Get<Image>("ClearImage").color.a);
        play.Do("wait 4.5");
        Assert.Null(GameObject.Find("ClearImage"));
        Assert.Equal(1f, Play.Get<Image>("NextButton").color.a);
        // Clicking the next button twice must advance only one stage, to Stage2.
        play.Do("click NextButton", "click NextButton", "wait 1.5");
        Assert.Equal("Stage2", EngineHost.CurrentScene);
        Assert.Equal(2, StageSelect._StageNum);
        // A fresh Play covers the home button, which is available by 7 s and leads back to the
        // stage select.
        Stage(Row, "click StopButton", "wait 7", "click HomeButton", "wait 1.5");
        Assert.Equal("StageChooseScene", EngineHost.CurrentScene);
    }

    [Fact]
    public void PlayButtonsStopSpeedOptionsBackMenuAndRetry()
    {
        // Play's constructor sets the move speed to 1.2; one click of the speed button must change
        // it to 0.8 along with the move1_5 sprite.
        var play = Stage(Row, "click StopButton", "click SpeedButton");
        Assert.Equal("stop", Play.Sprite("StopButton"));
        Assert.Equal(0.8f, CharacterInfomation._moveSpeed);
        Assert.Equal("move1_5", Play.Sprite("SpeedButton"));
        play.Do("click OptionButton", "wait 0.1");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(CharacterInfomation._isCharacterStop);
        // The options title comes from StageSelect._StageNum, which Stage set to 1.
        Assert.Equal("― Stage 1 ―", GameObject.Find("StageNumber").GetComponentInChildren<Text>().text);
        play.Do("click BackButton");
        Assert.False(CharacterInfomation._isCharacterStop);
        Assert.Null(GameObject.Find("RetryButton"));
        play.Do("wait 1", "click OptionButton", "click RetryButton", "wait 1.5");
        Assert.Equal("Stage1", EngineHost.CurrentScene);
        // Retry reloads Stage1 and puts the cube exactly back on its start point, not just near
        // it.
        Assert.Equal(new Vector3(0f, 1f, 0f), Play.Cube);
        play.Do("wait 1", "click OptionButton", "click MenuButton", "wait 1.5");
        Assert.Equal("StageChooseScene", EngineHost.CurrentScene);
    }

    [Fact]
    public void MenuTemplateSceneChangeHidesThePanelsAndShowsThePauseButton()
    {
        // ReplaseScene updates the menu state at once, while the scene itself only changes after
        // the next wait.
        var play = new Play("load StartScene", "wait 0.1", "call StageListManager.ReplaseScene StageChooseScene");
        Assert.False(Play.Get<StartOptions>("MenuManager").inMainMenu);
        Assert.Null(GameObject.Find("MenuPanel"));
        Assert.NotNull(GameObject.Find("PauseButton"));
        play.Do("wait 0.1");
        Assert.Equal("StageChooseScene", EngineHost.CurrentScene);
    }

    [Fact]
    public void CreateUIMakesACanvasAndAnEventSystemUnrotated()
    {
        Stage(Row, "call UICreate.CreateUI");
        Assert.Equal(Quaternion.identity, GameObject.Find("Canvas(Clone)").transform.rotation);
        Assert.Equal(Quaternion.identity, GameObject.Find("EventSystem(Clone)").transform.rotation);
    }

    [Fact]
    public void MobileInputIsSharedAndMadeAgainAfterItIsDestroyed()
    {
        // After the instance is destroyed, GetInstance has to build a new one named MobileInput
        // rather than return the old object.
        new Play("load StartScene");
        MobileInput first = MobileInput.GetInstance();
        Assert.Same(first, MobileInput.GetInstance());
        Object.Destroy(first.gameObject);
        MobileInput second = MobileInput.GetInstance();
        Assert.NotSame(first, second);
        Assert.NotNull(GameObject.Find("MobileInput"));
    }

    [Fact]
    public void RandomColorSetGivesAColourIndexOtherThanWhite()
    {
        // Play seeds UnityEngine.Random with 1, so these 200 draws are the same on every run; the
        // call command prints the return value after =>.
        var play = Stage(Row);
        for (int i = 0; i < 200; i++)
        {
            Assert.InRange(Play.Get<ColorSet>("ColorSet").RandomColorSet(), 0, 8);
        }
        play.Do("call ColorSet.RandomColorSet");
        Assert.Matches("=> [0-8]", play.Text);
    }

    [Fact]
    public void SaveLoadSavesAClearAndMarksTheButtons()
    {
        // SetMemory 3 writes stage 3's clear to the save file, and GetMemory reads the saves back
        // onto the buttons.
        var play = new Play("load StageChooseScene", "wait 0.1", "call SaveLoad.SetMemory 3", "call SaveLoad.GetMemory");
        Assert.Contains("ClearInfoStage3=1", File.ReadAllText(System.Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")));
        Assert.Equal("cube_cleared", Play.Sprite("StageButton3"));
        Assert.Equal("cube_gate", Play.Sprite("StageButton4"));
        Assert.Equal("cube_lock", Play.Sprite("StageButton5"));
    }
}
