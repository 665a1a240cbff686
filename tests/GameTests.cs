/*
 * The game scene's jobs, played through the example host as the player would.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts a fresh scene with Start, feeds input as host commands through Do, and then
/// reads the game's static fields and the objects that Find, Get and Count return.
/// </summary>
public class GameTests : Play
{
    [Fact]
    public void StartBuildsTheLevel ()
    {
        Start(level: 5, gems: 30);
        scr_Game game = Get<scr_Game>("Game");
        Assert.Equal(4, scr_Perm.i_stages);
        // Level 5 gives 4 stages, with as many Enemy2 obstacles and no Enemy1.
        Assert.Equal(4, Count("Stage(Clone)"));
        Assert.Equal(4, Count("Enemy2"));
        Assert.Equal(0, Count("Enemy1"));
        // 80 balls is 20 for each of the 4 stages, the same number Stage(20) sends into a cup for
        // a perfect clear.
        Assert.Equal(80, Count("Ball"));
        Assert.Equal(1, Count("End(Clone)"));
        Assert.Equal(Color.HSVToRGB(230f / 360, 1f, 1f), game.mat_water.color);
        // Level 5 is labelled 关卡 6, so the counter starts at zero while the label counts from one.
        Assert.Equal("关卡 6", game.EndLevel.text);
        Assert.NotNull(Find("Gems"));
        Assert.NotNull(Find("Mark"));
        Assert.Equal(game.spr_VibOn, game.img_Vib.sprite);
        Assert.True(SoundManager._soundManager.sounds[0].source.isPlaying);
        Assert.True(scr_Perm.accept);
        // After the first tap, the banner has been requested and there is one StageMarker per
        // stage.
        Do("tap 360");
        Assert.Contains("AdsControl: banner", log.ToString());
        Assert.Equal(4, Count("StageMarker(Clone)"));
    }

    /// <summary>
    /// Levels 0 and 2 use Deko and End, 35 and 65 use House and EndHouse, and 95 uses Forest and
    /// EndForest. Side pieces match the stage count up to 5 and reach 10 at levels 65 and 95.
    /// </summary>
    [Theory]
    [InlineData(0, 2, "Deko(Clone)", 2, "End(Clone)")]
    [InlineData(2, 3, "Deko(Clone)", 3, "End(Clone)")]
    [InlineData(35, 5, "House(Clone)", 5, "EndHouse(Clone)")]
    [InlineData(65, 5, "House(Clone)", 10, "EndHouse(Clone)")]
    [InlineData(95, 5, "Forest(Clone)", 10, "EndForest(Clone)")]
    public void LevelSetsStagesAndSurroundings (int level, int stages, string side, int sides, string end)
    {
        Start(level: level);
        Assert.Equal(stages, Count("Stage(Clone)"));
        Assert.Equal(sides, Count(side));
        Assert.Equal(1, Count(end));
    }

    [Fact]
    public void TapStartsOnceAcceptedAndDragSteersWithinTheRoad ()
    {
        Start();
        // With accept false the tap does not start the run. The same tap starts it once accept is
        // true.
        scr_Perm.accept = false;
        Do("tap 360", "release");
        Assert.False(scr_Game.bl_start);
        scr_Perm.accept = true;
        Do("tap 360", "drag 1000", "frames 60");
        Assert.True(scr_Game.bl_start);
        Assert.Null(Find("Title"));
        Assert.Null(Find("Gems"));
        Assert.NotNull(Find("Score"));
        Assert.NotNull(Find("LevelBar"));
        // The forward speed of 50 matches playerSpeed at level 0.
        Assert.Equal(50, Get<Rigidbody>("Player").velocity.z, 1);
        // A drag of 1000 is held at the road edge: x = (30 − 1.8) / 2 = 14.1.
        Assert.Equal((30 - 1.8f) / 2, scr_Player.tr.position.x, 1);
    }

    [Fact]
    public void StopAndCupClearTheStage ()
    {
        Start();
        // Touching Stop halts the player and turns its box collider off.
        Do("tap 360", "release", "frames 200", "touch Player Stop");
        Assert.False(scr_Player.bl_move);
        Assert.False(scr_Player.box.enabled);
        // Three balls staying in the player are launched, each with the same velocity (0, 5, 62).
        Do("stay Player Ball 3");
        Assert.Equal(3, Engine.ActiveObjects().Count(g => g.name == "Ball" && g.GetComponent<Rigidbody>().velocity == new Vector3(0, 5, 62)));
        // Two touches of the cup by 20 balls give a score of 20, not 40.
        Do("touch Cup Ball 20", "touch Cup Ball 20");
        Assert.Equal(20, scr_Game.i_score);
        // 150 frames later the stage counts as cleared: stageNow is 1, perfect is set, the player
        // wears mat_perfectS, Filled is shown and the player moves again.
        Do("frames 150");
        Assert.Equal(1, scr_Game.stageNow);
        Assert.True(scr_Player.perfect);
        Assert.Equal(scr_Player.mat_perfectS, scr_Player.mr.material);
        Assert.NotNull(Find("Filled"));
        Assert.True(scr_Player.bl_move);
        // The steering limit grows by 1.125 on the next stage: (30·1.125 − 1.8·1.125) / 2 =
        // 15.8625, against 14.1 on the first.
        Assert.Equal((30 * 1.125f - 1.8f * 1.125f) / 2, scr_Player.rand, 2);
    }

    [Theory]
    [InlineData(20, true)]
    [InlineData(10, true)]
    [InlineData(9, false)]
    public void HalfTheBallsClearAndAllArePerfect (int balls, bool cleared)
    {
        Start();
        ADManager.isAdReady = false;
        Do("tap 360", "release");
        Stage(balls);
        Assert.Equal(cleared ? 1 : 0, scr_Game.stageNow);
        Assert.Equal(!cleared, Find("Fail") != null);
        if (cleared)
        {
            Assert.Equal(balls == 20, scr_Player.perfect);
        }
    }

    [Fact]
    public void BonusLineClearsWithoutBalls ()
    {
        Start(level: 4);
        // At level 4 the fourth cup has a bonus line, so only three stages get balls (60 = 3 ×
        // 20). Stage(0) clears the last one, moving i_level from 4 to 5 and setting won.
        Assert.True(scr_Game.scr_cup[3].bl_bonusLine);
        Assert.Equal(60, Count("Ball"));
        Do("tap 360", "release");
        Stage(20);
        Stage(20);
        Stage(20);
        Stage(0);
        Assert.Equal(5, scr_Perm.i_level);
        Assert.True(scr_Game.won);
    }

    [Fact]
    public void LastStageWinsTheLevel ()
    {
        Start();
        Do("tap 360", "release");
        Stage(20);
        Stage(20);
        // i_level is already 1 right after the last cup, but the win panel's figures are read only
        // after 250 frames.
        Assert.Equal(1, scr_Perm.i_level);
        Do("frames 250");
        // WinCrystal shows the award after a one-character prefix. It lies in 25–50, equals the
        // gem total here, and each gem plays one coin sound.
        int award = int.Parse(Text("WinCrystal").Substring(1));
        Assert.InRange(award, 25, 50);
        Assert.Equal(award, scr_Perm.i_gems);
        Assert.Equal(award.ToString(), Text("MyCrystal"));
        Assert.Equal(award, Get<AudioSource>("Sounds").oneShots.Count(c => c == scr_Sounds.ac_coin));
        // 40 is 2 stages × 20 balls, which is also the new best; difficulty rises to 1.
        Assert.Equal("分数 40", Text("WinScore"));
        Assert.Equal("最佳分数 40", Text("WinBest"));
        Assert.Equal(1, scr_Perm.difficulty);
        // Restarting after a win loads level 1 (关卡 2) from stage 0 at speed 51. It shows exactly
        // one interstitial and leaves data2.dat saved.
        Do("click WinRestart", "frames 2");
        Assert.Equal("关卡 2", Get<scr_Game>("Game").EndLevel.text);
        Assert.Equal(0, scr_Game.stageNow);
        Assert.Equal(51, scr_Player.playerSpeed);
        Assert.Single(log.ToString().Split('\n'), l => l == "AdsControl: interstitial");
        Assert.True(File.Exists(Application.persistentDataPath + "/data2.dat"));
    }

    [Fact]
    public void TooFewBallsOfferOneReviveThatClearsTheStage ()
    {
        // Level 2 has three stages. Stage(5) falls short and offers Revive, whose fill counts
        // down; taking it clears the stage anyway. A second shortfall in the same level goes
        // straight to Fail.
        Start(level: 2);
        Do("tap 360", "release");
        Stage(5);
        Assert.NotNull(Find("Revive"));
        Assert.InRange(Get<Image>("ReviveFill").fillAmount, 0.1f, 0.9f);
        Do("click ReviveButton", "frames 60");
        Assert.Null(Find("Revive"));
        Assert.Equal(1, scr_Game.stageNow);
        Stage(5);
        Assert.Null(Find("Revive"));
        Assert.NotNull(Find("Fail"));
    }

    [Fact]
    public void ReviveRunsOutAfterThreeSeconds ()
    {
        Start();
        Do("tap 360", "release");
        Stage(5);
        // Revive is still open after 60 frames and has given way to Fail by 120.
        Do("frames 60");
        Assert.NotNull(Find("Revive"));
        Do("frames 60");
        Assert.Null(Find("Revive"));
        Assert.NotNull(Find("Fail"));
    }

    [Fact]
    public void WithoutAnAdTheLevelFailsAndRestartReplaysIt ()
    {
        Start(level: 3);
        // Without an ad there is no Revive. FailScore keeps the 5 scored and FailBest the preset
        // 50, then i_score returns to 0 and difficulty to -1. Restart keeps level 3 and speed 50.
        ADManager.isAdReady = false;
        scr_Game.i_best = 50;
        Do("tap 360", "release");
        Stage(5);
        Assert.Equal("分数 5", Text("FailScore"));
        Assert.Equal("最佳分数 50", Text("FailBest"));
        Assert.Equal(0, scr_Game.i_score);
        Assert.Equal(-1, scr_Perm.difficulty);
        Do("click FailRestart", "frames 2");
        Assert.Equal(3, scr_Perm.i_level);
        Assert.Equal("关卡 4", Get<scr_Game>("Game").EndLevel.text);
        Assert.Equal(50, scr_Player.playerSpeed);
    }

    [Fact]
    public void GemsButtonAddsFiveTimesTheAward ()
    {
        Start(level: 2, gems: 10);
        // The end award, read after its prefix character, is added five times: 10 + 5 × award.
        int award = int.Parse(Get<scr_Game>("Game").txt_endCrystal.text.Substring(1));
        Do("click Gems");
        Assert.Equal(10 + 5 * award, scr_Perm.i_gems);
        Assert.Null(Find("Gems"));
    }

    [Fact]
    public void VibrateToggleIsSavedAndGatesTheStageShake ()
    {
        // On Android a cleared stage shakes the phone while vibration is on.
        Start(platform: RuntimePlatform.Android);
        Do("tap 360", "release");
        Stage(20);
        Assert.Contains("ShockPhone()", activity.calls);

        Start(platform: RuntimePlatform.Android);
        scr_Game game = Get<scr_Game>("Game");
        // Turning vibration off is saved: Load brings back false over the true set in memory, and
        // no shake follows.
        Do("click Vibrate");
        Assert.False(scr_Perm.bl_setVibrate);
        Assert.Equal(game.spr_VibOff, game.img_Vib.sprite);
        scr_Perm.bl_setVibrate = true;
        Get<scr_Perm>("Perm").Load();
        Assert.False(scr_Perm.bl_setVibrate);
        Do("tap 360", "release");
        Stage(20);
        Assert.DoesNotContain("ShockPhone()", activity.calls);
    }

    [Fact]
    public void ShopPagesBuysEquipsAndUnlocksByAd ()
    {
        // The five skins wrap around: Left from Skin 1 shows Skin 5, and two Rights reach Skin 2
        // (index 1), which costs 750 of the 800 gems. Its button then reads 选择, and a second click
        // equips the skin and closes the shop.
        Start(gems: 800);
        Do("click Shop");
        Assert.Equal("Skin 1", Text("SkinName"));
        Do("click Left");
        Assert.Equal("Skin 5", Text("SkinName"));
        Do("click Right", "click Right", "click ShopButton(Clone)");
        Assert.Equal(50, scr_Perm.i_gems);
        Assert.Equal(1, scr_Shop.i_selectedSkin);
        Assert.Equal("选择", Text("Label"));
        Do("click ShopButton(Clone)");
        Assert.Null(Find("ShopRoot"));
        Assert.NotNull(Find("Canvas"));
        Do("click Shop");
        Assert.Equal("Skin 2", Text("SkinName"));
        // With 50 gems, Skin 3's buy button is off. The separate Button equips it (index 2)
        // without buying, spawns Skin3 and closes the shop.
        Do("click Right", "click ShopButton(Clone)");
        Assert.False(Get<Button>("ShopButton(Clone)").interactable);
        Assert.Equal(1, scr_Shop.i_selectedSkin);
        Do("click Button");
        Assert.Equal(2, scr_Shop.i_selectedSkin);
        Assert.Equal(1, Count("Skin3(Clone)"));
        Assert.Null(Find("ShopRoot"));

        //the button disabled for too few gems works again once there are enough
        scr_Perm.i_gems = 800;
        // The shop reopens on the equipped Skin 3, and buying it still costs 750 and adds index 2
        // to skins.
        Do("click Shop", "click ShopButton(Clone)");
        Assert.Equal(50, scr_Perm.i_gems);
        Assert.Contains(2, scr_Shop.skins);
    }

    [Fact]
    public void MapBuysDecorationsAndGoesBack ()
    {
        // Costs run 25, 100, 300: 130 − 25 = 105, then 105 − 100 = 5, which is too little for 300,
        // so Buy turns off. Video unlocks Decoration3 for free, and back in Game, Mark is no
        // longer found.
        Start(gems: 130);
        Assert.NotNull(Find("Mark"));
        Do("click Map", "frames 1");
        Assert.Equal("25", Text("Cost"));
        Assert.Null(Find("Decoration1"));
        Do("click Buy");
        Assert.Equal(105, scr_Perm.i_gems);
        Assert.NotNull(Find("Decoration1"));
        Assert.Equal("100", Text("Cost"));
        Do("click Buy");
        Assert.Equal("300", Text("Cost"));
        Assert.False(Get<Button>("Buy").interactable);
        Do("click Video");
        Assert.NotNull(Find("Decoration3"));
        Do("click Back", "frames 1");
        Assert.NotNull(Find("Game"));
        Assert.Null(Find("Mark"));
    }

    [Fact]
    public void LastDecorationShowsMax ()
    {
        // From index 4, one buy of 300 out of 400 gems reaches the last decoration: Cost shows
        // 麦克斯, max is set and Buy is off.
        Start(gems: 400);
        scr_Map.index = 4;
        Do("click Map", "frames 1", "click Buy");
        Assert.Equal("麦克斯", Text("Cost"));
        Assert.True(scr_Map.max);
        Assert.False(Get<Button>("Buy").interactable);

        //the video unlocks the last one as Buy does, and none past it
        Do("click Back", "frames 1");
        scr_Map.index = 4;
        scr_Map.max = false;
        // The extra Video and Buy clicks leave index at 5 and gems at the 100 left from the single
        // earlier buy.
        Do("click Map", "frames 1", "click Video");
        Assert.Equal("麦克斯", Text("Cost"));
        Assert.True(scr_Map.max);
        Do("click Video", "click Buy");
        Assert.Equal(5, scr_Map.index);
        Assert.Equal(100, scr_Perm.i_gems);
    }
}
