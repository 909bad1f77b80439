/*
 * Tests drive game scenes through the Play harness with text commands such as block, character,
 * load, wait, click, drag and call. They then check button sprite names, static character fields,
 * cube positions, block links and the current scene. Helpers build the stage-choose scene from
 * saved progress, read a button's sprite, and compare "x y z" strings against vectors through
 * Play.Near. Tests that depend on PlayerPrefs write them after constructing Play but before the
 * "load" command, so the scene reads the written values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Layout commands shared by the link tests; PairDoesNotLink swaps one of these lines, such as
    /// "block 4 1 2" or the goal line, for a changed one.
    /// </summary>
    private static readonly string[] Demo =
    {
        "block 0 0 0", "block 0 0 1", "block 0 0 2", "block 1 0 2 wall", "block 2 0 2", "block 4 1 2", "block 5 1 2 goal", "character 0 1 0"
    };

    /// <summary>
    /// Stage indexes are marked cleared under "ClearInfoStage" plus the index, between creating
    /// Play and loading the scene.
    /// </summary>
    private static Play Choose(params int[] cleared)
    {
        Play play = new Play();
        foreach (int i in cleared)
        {
            PlayerPrefs.SetInt("ClearInfoStage" + i, 1);
        }
        return play.Do("load StageChooseScene", "wait 0.1");
    }

    private static string Button(int i)
    {
        return Play.Sprite("StageButton" + i);
    }

    private static Vector3 Vec(string s)
    {
        // Expects exactly three values separated by single spaces; a doubled space yields an empty
        // part and float.Parse throws.
        float[] v = s.Split(' ').Select(float.Parse).ToArray();
        return new Vector3(v[0], v[1], v[2]);
    }

    private static void Near(string expected, Vector3 actual)
    {
        Play.Near(Vec(expected), actual);
    }

    // LoadScript: cleared, open up to the next multiple of five (the gate), locked after it.
    [Theory]
    [InlineData(0, 5)]
    [InlineData(4, 5)]
    [InlineData(5, 10)]
    public void StageMarksFollowTheFiveStageGate(int cleared, int gate)
    {
        Choose(Enumerable.Range(1, cleared).ToArray());
        for (int i = 1; i <= 35; i++)
        {
            // For cleared 5 and gate 10: stages 1 to 5 are cleared, 6 to 9 open, 10 the gate and
            // 11 to 35 locked; for cleared 4 and gate 5 no stage is open.
            string expected = i <= cleared ? "cube_cleared" : i < gate ? "cube_open" : i == gate ? "cube_gate" : "cube_lock";
            Assert.Equal(expected, Button(i));
        }
    }

    [Fact]
    public void SaveLoadMarksIndexesZeroToTwentyFour()
    {
        // On the GetMemory path, indexes start at zero, so with nothing cleared 0 to 3 are open
        // and 4 is the gate.
        Choose().Do("call SaveLoad.GetMemory");
        Assert.Equal("cube_open", Button(0));
        Assert.Equal("cube_open", Button(3));
        Assert.Equal("cube_gate", Button(4));
        Assert.Equal("cube_lock", Button(5));
        Assert.Equal("cube_lock", Button(24));

        // Clearing 22 leaves 21 and 23 open and gives two gates in a row, 24 and 25, before 26
        // locks.
        Choose(22).Do("call SaveLoad.GetMemory");
        Assert.Equal("cube_open", Button(21));
        Assert.Equal("cube_cleared", Button(22));
        Assert.Equal("cube_open", Button(23));
        Assert.Equal("cube_gate", Button(24));
        Assert.Equal("cube_gate", Button(25));
        Assert.Equal("cube_lock", Button(26));
    }

    // Play-scene controls: the speed cycle and stop / start, each with its image.
    [Fact]
    public void SpeedButtonCyclesThreeSpeeds()
    {
        Play play = new Play("block 0 0 0", "block 0 0 1", "block 0 0 2", "character 0 1 0", "load Stage1", "wait 1");
        // Floats are compared exactly; the cycle is 1.2, 0.8, 0.6 and back to 1.2, with the
        // sprites move1, move1_5 and move2.
        Assert.Equal(1.2f, CharacterInfomation._moveSpeed);
        Assert.Equal("move1", Play.Sprite("SpeedButton"));
        play.Do("click SpeedButton");
        Assert.Equal(0.8f, CharacterInfomation._moveSpeed);
        Assert.Equal("move1_5", Play.Sprite("SpeedButton"));
        play.Do("click SpeedButton");
        Assert.Equal(0.6f, CharacterInfomation._moveSpeed);
        Assert.Equal("move2", Play.Sprite("SpeedButton"));
        // At speed 0.6, the cube is expected one block ahead, at z 1, after 0.6 s of running.
        play.Do("click StopButton", "wait 0.6");
        Near("0 1 1", Play.Cube);
        // Cycling while the cube runs still wraps back to the first speed.
        play.Do("click SpeedButton");
        Assert.Equal(1.2f, CharacterInfomation._moveSpeed);
        Assert.Equal("move1", Play.Sprite("SpeedButton"));
    }

    [Fact]
    public void StopButtonStartsAndStops()
    {
        Play play = new Play("block 0 0 0", "block 0 0 1", "block 0 0 2", "character 0 1 0", "load Stage1", "wait 1");
        // After loading, the character waits stopped and the button offers start.
        Assert.True(CharacterInfomation._isCharacterStop);
        Assert.Equal("start", Play.Sprite("StopButton"));
        Near("0 1 0", Play.Cube);
        play.Do("click StopButton", "wait 0.5");
        Assert.False(CharacterInfomation._isCharacterStop);
        Assert.Equal("stop", Play.Sprite("StopButton"));
        Assert.True(Play.Cube.z > 0.2f);
        play.Do("click StopButton");
        Assert.True(CharacterInfomation._isCharacterStop);
        Assert.Equal("start", Play.Sprite("StopButton"));
        // Exact equality after a further second shows a stopped cube does not drift at all.
        Vector3 held = Play.Cube;
        play.Do("wait 1");
        Assert.Equal(held, Play.Cube);
    }

    // CharacterInfomation: straight first, then right, left, back; nothing to go to: stay.
    [Theory]
    [InlineData("0 0 0|0 0 1|0 0 2|0 0 3|1 0 1", "2.45", "0 1 2", "0 0 1")]
    [InlineData("0 0 0|0 0 1|1 0 1", "1.25", "0 1 1", "1 0 0")]
    [InlineData("0 0 0|0 0 1|-1 0 1", "1.25", "0 1 1", "-1 0 0")]
    [InlineData("0 0 0|0 0 1", "1.25", "0 1 1", "0 0 -1")]
    [InlineData("0 0 0", "2", "0 1 0", "0 0 1")]
    public void CubeChoosesItsWay(string blocks, string wait, string position, string facing)
    {
        // Each "x y z" becomes a block command; for example, with blocks at 0 0 0, 0 0 1 and 1 0
        // 1, the cube reaches 0 1 1 after 1.25 s and faces +x.
        Play play = new Play(blocks.Split('|').Select(b => "block " + b).ToArray());
        play.Do("character 0 1 0", "load Stage1", "wait 1", "click StopButton", "wait " + wait);
        Near(position, Play.Cube);
        Near(facing, GameObject.Find("Character").transform.forward);
        // Checking the facing again after a short wait shows it is settled rather than mid-turn.
        play.Do("wait 0.02");
        Near(facing, GameObject.Find("Character").transform.forward);
    }

    // StageBlockConection: the demo layout with one line changed, then the demo's drag.
    [Theory]
    [InlineData("block 4 1 2", "block 4 0 2", "Block_2_0_2", "Block_4_0_2")]
    [InlineData("block 4 1 2", "block 4 1 2 wall", "Block_2_0_2", "Block_4_1_2")]
    [InlineData("block 4 1 2", "block 4 1 2 wall", "Block_2_0_2", "Block_5_1_2")]
    [InlineData("block 5 1 2 goal", "block 6 3 2 goal", "Block_2_0_2", "Block_6_3_2")]
    public void PairDoesNotLink(string line, string changed, string a, string b)
    {
        // Links are checked after the demo's drag, in both directions.
        new Play(Demo.Select(l => l == line ? changed : l).ToArray()).Do("load Stage1", "wait 1", "drag -360 -60");
        Assert.False(Linked(a, b), a + " linked to " + b);
        Assert.False(Linked(b, a), b + " linked to " + a);
    }

    /// <summary>
    /// A link counts only if the from block's connection flag is set and its target is non-null and
    /// named exactly as the other block.
    /// </summary>
    private static bool Linked(string from, string to)
    {
        StageBlockInfomation info = Play.Block(from);
        GameObject target = info._conectionBlockInfomation.target;
        return info._isConection && target != null && target.name == to;
    }

    // FadeScript: no scene change in the first second.
    [Fact]
    public void SceneChangeInFirstSecondIsRefused()
    {
        // The click comes 0.5 s after loading, inside the refused first second.
        new Play("block 0 0 0", "character 0 1 0", "load StageChooseScene", "wait 0.5", "click StageButton1", "wait 2");
        Assert.Equal("StageChooseScene", EngineHost.CurrentScene);
    }

    // Sound saved off: no BGM, no start sound, the off icon.
    [Fact]
    public void SoundSavedOffStaysSilent()
    {
        Play play = new Play();
        // Written before the load so that StartScene reads sound as off.
        PlayerPrefs.SetInt("SoundInfo", 0);
        play.Do("load StartScene", "wait 4");
        Assert.Equal("sound_off", Play.Sprite("SoundButton"));
        play.Do("click StartButton", "wait 2.5");
        Assert.Equal("StageChooseScene", EngineHost.CurrentScene);
        Assert.Equal("sound_off", Play.Sprite("SoundButton"));
        // Neither sound entry may appear anywhere in the harness's collected text.
        Assert.DoesNotContain("[sound] play", play.Text);
        Assert.DoesNotContain("[sound] one shot", play.Text);
    }
}
