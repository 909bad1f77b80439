// Drives the example's commands and scenes, as a player would, with a fresh save file.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each Play gives the game a new save file and resets the statics it keeps between scenes; both
/// are shared by the whole process, so the assembly attribute above runs tests one after another.
/// </summary>
public class Play
{
    public readonly StringWriter Output = new StringWriter();
    public readonly Commands Commands;

    public Play(params string[] lines)
    {
        // A new Guid in the file name keeps one test's clears from showing up in another.
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt"));
        // What the game keeps in statics from one scene to the next.
        Time.timeScale = 1f;
        CharacterInfomation._moveSpeed = 1.2f;
        StageSelect._StageNum = 0;
        RenriNia.CameraController2._isButtonpush = false;
        EngineHost.Errors = 0;
        // A fixed seed makes random picks, such as RandomColorSet's index, repeat on every run.
        UnityEngine.Random.InitState(1);
        Commands = new Commands(Output);
        Do(lines);
    }

    public Play Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Commands.Execute(line);
        }
        return this;
    }

    public string Text { get { return Output.ToString(); } }

    public static T Get<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static string Sprite(string name)
    {
        return Get<UnityEngine.UI.Image>(name).sprite.name;
    }

    public static Vector3 Cube { get { return GameObject.Find("Character").transform.position; } }

    /// <summary>
    /// The default tolerance of 0.05 applies to the distance between the vectors, not to each axis.
    /// </summary>
    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
    {
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + ", was " + actual);
    }

    public static StageBlockInfomation Block(string name)
    {
        return Get<StageBlockInfomation>(name);
    }

    /// <summary>
    /// Colours are read from the renderer's property block under _Color, not from its material.
    /// </summary>
    public static Color Colour(string name)
    {
        var block = new MaterialPropertyBlock();
        GameObject.Find(name).GetComponent<MeshRenderer>().GetPropertyBlock(block);
        return block.GetColor("_Color");
    }
}
