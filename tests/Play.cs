/*
 * Test helper: starts scene 0 through the example host, with a fresh save folder and the saved
 * statics of a new player, then plays typed commands as the player would. After each test no
 * script may have thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected StringWriter log = new StringWriter();
    protected static AndroidJavaObject activity = AndroidJavaObject.activity;

    protected void Start (int level = 0, int gems = 0, RuntimePlatform platform = RuntimePlatform.LinuxEditor)
    {
        Console.SetOut(log);
        Engine.errors.Clear();
        UnityEngine.Random.InitState(1);
        Time.timeScale = 1;
        Input.SetMouse(Vector3.zero, false);
        Application.platform = platform;
        ADManager.isAdReady = ADManager.isAdOpen = true;
        ADManager.isExistExitPanel = false;
        AdsControl.Instance.rewardAvailable = true;
        activity.answers.Clear();
        activity.calls.Clear();
        scr_Perm.i_level = level;
        scr_Perm.i_gems = gems;
        scr_Perm.difficulty = 0;
        scr_Perm.bl_setVibrate = true;
        scr_Perm.accept = false;
        scr_Perm.type.Clear();
        scr_Game.i_best = scr_Game.i_score = 0;
        scr_Map.index = 0;
        scr_Map.max = false;
        scr_Shop.skins = new List<int>();
        scr_Shop.i_selectedSkin = 0;
        Host.Start(Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
        Do("frames 2");
    }

    protected static void Do (params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Command(line);
        }
    }

    //drives up to the next stop, drops that many balls into its cup and waits for the judgement
    protected static void Stage (int balls)
    {
        float stop = Engine.ActiveObjects().Where(g => g.name == "Stop" && g.GetComponent<Collider>().enabled).Min(g => g.transform.position.z);
        for (int i = 0; i < 1000 && scr_Player.tr.position.z < stop; i++)
        {
            Do("frames 1");
        }
        Do("touch Player Stop", "touch Cup Ball " + balls, "frames 150");
    }

    protected static GameObject Find (string name)
    {
        return Engine.ActiveObjects().FirstOrDefault(g => g.name == name);
    }

    protected static int Count (string name)
    {
        return Engine.ActiveObjects().Count(g => g.name == name);
    }

    protected static string Text (string name)
    {
        return Find(name).GetComponent<Text>().text;
    }

    protected static T Get<T> (string name)
    {
        return Find(name).GetComponent<T>();
    }

    public void Dispose ()
    {
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Application.platform = RuntimePlatform.LinuxEditor;
        Assert.Empty(Engine.errors);
    }
}
