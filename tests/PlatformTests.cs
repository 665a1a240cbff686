/*
 * Saving, ads, the native bridges, exit, icons, sounds, effects and privacy, through the
 * classes as scene 0 joins them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts scene 0 through Start. Some change the platform or the answers the activity
/// object returns, and that object records each call it receives in activity.calls.
/// </summary>
public class PlatformTests : Play
{
    [Fact]
    public void ProgressComesBackOnASecondStart ()
    {
        // The values are set, saved, wiped in memory and then read back by a fresh Host.Start on
        // the same folder.
        Start();
        scr_Perm.i_level = 7;
        scr_Game.i_best = 99;
        scr_Perm.i_gems = 321;
        scr_Map.index = 2;
        scr_Map.max = true;
        scr_Shop.i_selectedSkin = 3;
        scr_Shop.skins = new List<int> { 0, 3 };
        scr_Perm.bl_setVibrate = false;
        scr_Perm.Save();
        scr_Perm.i_level = scr_Game.i_best = scr_Perm.i_gems = scr_Map.index = scr_Shop.i_selectedSkin = 0;
        scr_Map.max = scr_Perm.accept = false;
        scr_Shop.skins = new List<int>();
        scr_Perm.bl_setVibrate = true;
        Host.Start(Application.persistentDataPath);
        Assert.Equal(7, scr_Perm.i_level);
        // i_stages was never set before the save, yet it reads 5, because it follows from level 7
        // on load.
        Assert.Equal(5, scr_Perm.i_stages);
        Assert.Equal(99, scr_Game.i_best);
        Assert.Equal(321, scr_Perm.i_gems);
        Assert.Equal(2, scr_Map.index);
        Assert.True(scr_Map.max);
        Assert.Equal(3, scr_Shop.i_selectedSkin);
        Assert.Equal(new List<int> { 0, 3 }, scr_Shop.skins);
        Assert.False(scr_Perm.bl_setVibrate);
        Assert.True(scr_Perm.accept);
    }

    [Fact]
    public void EscapeOpensOneExitPanelThatRestoresTime ()
    {
        Start();
        // A second Escape while the panel is open adds no second panel. The panel pauses time, and
        // No closes it, restores timeScale 1 and clears isExistExitPanel.
        Do("key Escape", "key Escape");
        Assert.Equal(1, Count("ExitPanel(Clone)"));
        Assert.Equal(0, Time.timeScale);
        Do("click No");
        Assert.Null(Find("ExitPanel(Clone)"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(ADManager.isExistExitPanel);
    }

    [Fact]
    public void AndroidExitIsNativeOrThePanelsYes ()
    {
        // When the activity supports exit, Escape pauses time and calls the native exit dialog and
        // the exit_game ad in place of the panel; a tap then resumes time.
        Start(platform: RuntimePlatform.Android);
        activity.answers["isSupportExit"] = true;
        Do("key Escape");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("openExitGame()", activity.calls);
        Assert.Contains("openAd(exit_game)", activity.calls);
        Assert.Null(Find("ExitPanel(Clone)"));
        Do("tap 360");
        Assert.Equal(1, Time.timeScale);

        // Without native exit support the panel appears, and Yes calls ApplicationExit, closes the
        // panel and resumes time.
        activity.answers["isSupportExit"] = false;
        Do("key Escape", "click Yes");
        Assert.Contains("ApplicationExit()", activity.calls);
        Assert.Null(Find("ExitPanel(Clone)"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void AdRequestsOffDeviceDispatchBySwitchesAndMuteByList ()
    {
        Start();
        var heard = new List<string>();
        // Each listener appends to heard, so the final order shows which event each call raised.
        Event_CallBack ready = s => heard.Add("ready"), notReady = s => heard.Add("not ready");
        Event_CallBack shown = s => heard.Add("shown"), notShown = s => heard.Add("not shown");
        EventManager.GetInstance.AddEventListener("reward_ready_success", ready);
        EventManager.GetInstance.AddEventListener("reward_ready_fail", notReady);
        EventManager.GetInstance.AddEventListener("reward_video_success", shown);
        EventManager.GetInstance.AddEventListener("reward_video_fail", notShown);
        AudioSource sounds = Get<AudioSource>("Sounds");
        ADManager ad = ADManager.Instance;

        // With isAdReady as Start leaves it, the check reports ready; after it is set false, it
        // reports not ready.
        ad.IsAdReady("reward");
        ADManager.isAdReady = false;
        ad.IsAdReady("reward");
        // A banner does not mute. A reward ad opened once isAdOpen is false mutes the Sounds
        // source until VideoCallBack reports success.
        ad.OpenAd("banner");
        Assert.False(sounds.mute);
        ADManager.isAdOpen = false;
        ad.OpenAd("reward");
        Assert.True(sounds.mute);
        // The not shown entry lands before shown, so it comes from the OpenAd calls above, not
        // from VideoCallBack.
        ad.VideoCallBack("reward_video_success");
        Assert.False(sounds.mute);
        ad.AdCheckCallBack("reward_ready_success");
        // Once removed, the ready listener is not called by the second ready callback, so the last
        // ready comes from the first.
        EventManager.GetInstance.RemoveEventListener("reward_ready_success", ready);
        ad.AdCheckCallBack("reward_ready_success");
        Assert.Equal(new[] { "ready", "not ready", "not shown", "shown", "ready" }, heard);
    }

    [Fact]
    public void AndroidCallsReachTheActivityAndItsCallbacksTheGame ()
    {
        Start(platform: RuntimePlatform.Android);
        activity.calls.Clear();
        ADManager ad = ADManager.Instance;
        ad.OpenAd("skin");
        ad.CloseAd("skin");
        ad.IsAdReady("skin");
        ad.ShockPhone();
        ad.TJCustomEvent("e");
        ad.TJCustomEvent("e", "l");
        AndroidManager.UseCDKey("k");
        AndroidManager.OpenExitGame();
        AndroidManager.OpenActivityPage();
        AndroidManager.OpenActivityNotice();
        AndroidManager.OpenRank();
        AndroidManager.OpenUserAgreement();
        AndroidManager.OrderPay(1);
        AndroidManager.OrderPay(1, "u");
        AndroidManager.OrderPay(1, 2, "u");
        AndroidManager.OpenMoreGame();
        AndroidManager.OnIconClicked(4);
        AndroidManager.ApplicationExit();
        // OpenActivityPage arrives as openActivity(). Each overload of OrderPay and TJCustomEvent
        // passes its arguments in order, joined by commas.
        Assert.Equal(new[] { "openAd(skin)", "closeAd(skin)", "isAdReady(skin)", "ShockPhone()", "TJCustomEvent(e)", "TJCustomEvent(e, l)",
            "useCDKey(k)", "openExitGame()", "openActivity()", "openActivityNotice()", "openRank()", "openUserAgreement()",
            "orderPay(1)", "orderPay(1, u)", "orderPay(1, 2, u)", "openMoreGame()", "OnIconClicked(4)", "ApplicationExit()" }, activity.calls);

        // answers gives return values by method name: GetGiftCtrlFlagUse returns 3 while the
        // recorded call keeps its argument 9.
        activity.answers["getGiftCtrlFlagUse"] = 3;
        activity.answers["isSupportExit"] = true;
        activity.answers["isMoreGameBtn"] = true;
        activity.answers["GetIconURL"] = "file:///icon.png";
        activity.answers["GetIconCount"] = 7;
        Assert.Equal(3, AndroidManager.GetGiftCtrlFlagUse(9));
        Assert.True(AndroidManager.IsSupportExit());
        Assert.True(AndroidManager.IsMoreGameBtn());
        Assert.Equal("file:///icon.png", AndroidManager.GetIconURL(2));
        Assert.Equal(7, AndroidManager.GetIconCount());
        Assert.Contains("getGiftCtrlFlagUse(9)", activity.calls);
        activity.answers.Clear();

        // The map's Video opens the level_up_mfzs ad and mutes the SoundManager source. The
        // success callback, sent by name through SendMessage, unmutes it and moves the decoration
        // index from 0 to 1.
        Do("click Map", "frames 1", "click Video");
        Assert.Contains("openAd(level_up_mfzs)", activity.calls);
        Assert.True(Get<AudioSource>("SoundManager").mute);
        ad.gameObject.SendMessage("VideoCallBack", "level_up_mfzs_video_success");
        Assert.False(Get<AudioSource>("SoundManager").mute);
        Assert.Equal(1, scr_Map.index);
    }

    [Fact]
    public void WithoutAnActivityNothingIsCalled ()
    {
        Start();
        // Clearing the private m_curActivity by reflection makes each bridge call return its
        // default (0, false, a fixed message), and nothing is recorded.
        FieldInfo current = typeof(AndroidManager).GetField("m_curActivity", BindingFlags.NonPublic | BindingFlags.Static);
        current.SetValue(null, null);
        activity.calls.Clear();
        AndroidManager.OpenAd("banner");
        Assert.Equal(0, AndroidManager.GetIconCount());
        Assert.False(AndroidManager.IsSupportExit());
        Assert.Equal("the iconURL is null...", AndroidManager.GetIconURL(0));
        Assert.Empty(activity.calls);
    }

    [Fact]
    public void IconsShowFetchedImagesAndSwapOnClick ()
    {
        Start(platform: RuntimePlatform.Android);
        // Icon i is written with width i + 1, so a sprite's width names the icon it came from;
        // icon 5 gets no file.
        string dir = Application.persistentDataPath;
        for (int i = 0; i < 8; i++)
        {
            if (i != 5)
            {
                WritePng(Path.Combine(dir, "icon" + i + ".png"), i + 1);
            }
        }
        // The URL answer is a function of the call's arguments and points at the matching file.
        activity.answers["GetIconURL"] = (Func<object[], object>)(a => new Uri(Path.Combine(dir, "icon" + a[0] + ".png")).AbsoluteUri);
        IconManager icons = IconManager.Instance;
        //as on a fresh install: nothing shown yet, an empty pool
        Action fresh = () =>
        {
            typeof(IconManager).GetField("isInit", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(icons, false);
            typeof(IconManager).GetField("m_iconIndexUnused", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(icons, new List<int>());
        };

        fresh();
        // With 6 icons, a click on Icon01 finds the unused pool empty, logs that, and keeps icon 0
        // (width 1).
        activity.answers["GetIconCount"] = 6;
        icons.OpenIcons();
        Do("click Icon01");
        Assert.Contains("未使用的Icon元素为空", log.ToString());
        Assert.Equal(1, Get<Image>("Icon01").sprite.texture.width);

        fresh();
        activity.answers["GetIconCount"] = 8;
        // With 8 icons both rows show and Icon01–Icon05 hold icons 0–4. Icon06 stays without a
        // sprite, since icon 5 has no file, and the log says so.
        icons.OpenIcons();
        Do("frames 1");
        Assert.NotNull(Find("topIcons"));
        Assert.NotNull(Find("bottomIcons"));
        for (int b = 1; b <= 5; b++)
        {
            Assert.Equal(b, Get<Image>("Icon0" + b).sprite.texture.width);
        }
        Assert.Null(Get<Image>("Icon06").sprite);
        Assert.Contains("SyncImage: no image", log.ToString());
        // Clicking Icon02 reports its icon, index 1, and swaps in an unused one of width 7 or 8,
        // that is icon 6 or 7.
        Do("click Icon02");
        Assert.Contains("OnIconClicked(1)", activity.calls);
        Assert.InRange(Get<Image>("Icon02").sprite.texture.width, 7, 8);

        //two or three icons: the top row shows the first two
        fresh();
        // With 3 icons, clicking Icon05 reports icon 0, and Icon06 then shows icon 1 (width 2).
        activity.answers["GetIconCount"] = 3;
        icons.OpenIcons();
        activity.calls.Clear();
        Do("click Icon05");
        Assert.Equal(2, Get<Image>("Icon06").sprite.texture.width);
        Assert.Contains("OnIconClicked(0)", activity.calls);

        // 1 icon shows no row, 3 show the top row only and 5 the bottom row only. Off Android no
        // row shows at all.
        foreach (var (count, top, bottom) in new[] { (1, false, false), (3, true, false), (5, false, true) })
        {
            activity.answers["GetIconCount"] = count;
            icons.OpenIcons();
            Assert.Equal(top, Find("topIcons") != null);
            Assert.Equal(bottom, Find("bottomIcons") != null);
        }
        Application.platform = RuntimePlatform.LinuxEditor;
        icons.OpenIcons();
        Assert.Null(Find("topIcons"));
        Assert.Null(Find("bottomIcons"));
    }

    //a PNG's signature and header: what tells its size
    static void WritePng (string path, int width)
    {
        byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R',
            0, 0, 0, (byte)width, 0, 0, 0, 1, 8, 6, 0, 0, 0, 0, 0, 0, 0 };
        File.WriteAllBytes(path, png);
    }

    [Fact]
    public void IosRoutesToTheNativeFunctions ()
    {
        Start();
        activity.calls.Clear();
        // On IPhonePlayer these calls throw TypeLoadException in this host, and none reaches the
        // Android activity.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.ThrowsAny<TypeLoadException>(() => ADManager.Instance.ShockPhone());
        Assert.ThrowsAny<TypeLoadException>(() => ADManager.Instance.TJCustomEvent("e", "l"));
        Assert.Empty(activity.calls);
    }

    [Fact]
    public void SoundsPlayByName ()
    {
        Start(gems: 30);
        SoundManager manager = SoundManager._soundManager;
        // BGM is sounds[0], looping and playing from the start, and stop and play find it by name.
        AudioSource bgm = manager.sounds[0].source;
        Assert.True(bgm.isPlaying);
        Assert.True(bgm.loop);
        manager.stop("BGM");
        Assert.False(bgm.isPlaying);
        manager.play("BGM");
        Assert.True(bgm.isPlaying);
        // The Vibrate click plays ac_but once. After the map's Buy, only ac_unlock is in oneShots.
        Do("click Vibrate");
        Assert.Equal(new[] { scr_Sounds.ac_but }, Get<AudioSource>("Sounds").oneShots);
        Do("click Map", "frames 1", "click Buy");
        Assert.Equal(new[] { scr_Sounds.ac_unlock }, Get<AudioSource>("Sounds").oneShots);
    }

    [Fact]
    public void UiEffectsScaleInAndOut ()
    {
        Start();
        scr_Game game = Get<scr_Game>("Game");
        // Once shown, sizeText scales up from small and turns itself off within 135 frames. A win
        // panel grows to exactly one within 35 frames.
        game.obj_sizeText.SetActive(true);
        Do("frames 15");
        Assert.InRange(game.obj_sizeText.transform.localScale.x, 0.1f, 0.9f);
        Do("frames 120");
        Assert.False(game.obj_sizeText.activeSelf);

        game.obj_win.SetActive(true);
        game.obj_winPanel[0].SetActive(true);
        Do("frames 5");
        Assert.InRange(game.obj_winPanel[0].transform.localScale.x, 0.1f, 1.1f);
        Do("frames 30");
        Assert.Equal(Vector3.one, game.obj_winPanel[0].transform.localScale);

        // The button shrinks to 0.75 on press and returns to 1 on release. One frame later Get
        // finds a new scr_Game, so the release reloaded the scene.
        anim_button restart = game.obj_winPanel[4].GetComponent<anim_button>();
        restart.OnPointerDown(null);
        Assert.Equal(Vector3.one * 0.75f, restart.transform.localScale);
        restart.OnPointerUp(null);
        Assert.Equal(Vector3.one, restart.transform.localScale);
        Do("frames 1");
        Assert.NotSame(game, Get<scr_Game>("Game"));
    }

    [Fact]
    public void WorldEffectsSweepPullAndShine ()
    {
        // At level 15 an Enemy1 wall moves toward lower x. A ball touching it is removed, leaving
        // 99, and the wall's particle system plays.
        Start(level: 15);
        GameObject wall = Find("Enemy1");
        float x = wall.transform.position.x;
        Do("frames 10");
        Assert.True(wall.transform.position.x < x);
        Do("touch Enemy1 Ball");
        Assert.Equal(99, Count("Ball"));
        Assert.True(wall.GetComponent<scr_wall>().ps.isPlaying);

        Vector3 vacuum = Find("Staubsauger").transform.position;
        // The ball nearest Staubsauger is the one checked: on touch and again on stay it gets a
        // speed of 15 with no vertical part.
        Rigidbody ball = Engine.ActiveObjects().Where(g => g.name == "Ball").OrderBy(g => Vector3.Distance(g.transform.position, vacuum)).First().GetComponent<Rigidbody>();
        Do("touch Staubsauger Ball");
        Assert.Equal(15, ball.velocity.magnitude, 3);
        Assert.Equal(0, ball.velocity.y);
        ball.velocity = Vector3.zero;
        Do("stay Staubsauger Ball");
        Assert.Equal(15, ball.velocity.magnitude, 3);

        // With bl_staranim set, the star material's color changes within 8 frames.
        scr_Material.bl_staranim = true;
        Color before = scr_Material.mat_starplayer.color;
        Do("frames 8");
        Assert.NotEqual(before, scr_Material.mat_starplayer.color);
    }

    [Fact]
    public void StartAcceptsAndSaves ()
    {
        // Start accepts the privacy terms without showing PrivacyPanel and saves that, so Load
        // turns accept back to true.
        Start();
        Assert.True(scr_Perm.accept);
        Assert.Null(Find("PrivacyPanel"));
        scr_Perm.accept = false;
        Get<scr_Perm>("Perm").Load();
        Assert.True(scr_Perm.accept);
    }
}
