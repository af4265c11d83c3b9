/*
 * Plays the game scene through a text command runner. TestGame.Start builds a game from a config
 * string, and runner.Execute sends commands such as "wait 1.5", "jump" or "pause" and returns a
 * status line. TestGame.Field picks named fields such as state, hp, coin or magnet out of that
 * line. Between commands, time is driven with TestGame.RunUntil, TestGame.RunTo and
 * EngineLoop.Advance. The tests then read the game's singletons (GameData, PlayerData,
 * PlayerController and the UI controllers) directly, and some also change them by hand, as
 * HitAllHp does, to bring about a situation such as a fatal hit.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs of the game scene played through the example's commands.</summary>
    public class JobTests
    {
        static PlayerData Data { get { return PlayerData.Instance; } }
        static PlayerController Player { get { return PlayerController.Instance; } }

        /// <summary>A hit that takes all HP, as an obstacle's does.</summary>
        static void HitAllHp()
        {
            // Brings curHp to 0 from any current value by subtracting it from itself rather than
            // assigning 0.
            GameData.Instance.curHp -= GameData.Instance.curHp;
        }

        [Fact]
        public void DeathInWuJinOffersRoleRelayThenDeadFlyOnceEachThenRebornGivesFullHpAndAGraceShield()
        {
            // Random box 2 doubles coins, for the relayed model too.
            var runner = TestGame.Start(TestGame.WuJin + "\nRoleRelaySkill=1\nDeadFlySkill=1\nRandomBoxSkill=2");
            Assert.Equal(2f, GameData.Instance.curMulti);
            // The death only shows after time passes: the status after wait 1.5 must carry dead in
            // its state field and the RoleRelay hint.
            runner.Execute("wait 3");
            HitAllHp();
            string status = runner.Execute("wait 1.5");
            Assert.Contains("dead", TestGame.Field(status, "state"));
            Assert.Contains("Hint: RoleRelay", status);
            // The relay revival has to finish within two seconds and restore curHp to maxHp.
            TestGame.RunUntil(() => !Player.isDead, 2f);
            Assert.Equal(GameData.Instance.maxHp, GameData.Instance.curHp);
            // The relayed model is drawn at random; model 4 at level 30 adds its own x0.5.
            Assert.Equal(PlayerSelfSkill.Instance.addFivePreCoin ? 2.5f : 2f, GameData.Instance.curMulti);

            // A second fatal hit: the RoleRelay offer is now used up, so the DeadFly hint must
            // appear and the player must be flying within two seconds.
            runner.Execute("wait 1");
            HitAllHp();
            Assert.Contains("Hint: DeadFly", runner.Execute("wait 1.5"));
            TestGame.RunUntil(() => Player.isFly, 2f);

            // The dead-fly lands with 0 HP: no offer is left, so the revive module opens.
            TestGame.RunUntil(() => GameUIManager.Instance.GetOpenModule() == UISceneModuleType.GameReborn, 20f);
            Assert.True(Player.isDead);
            // Reborn must revive with full HP and a shield. The hp field of 360 is the HP bar
            // width at full HP (the HUD test computes it as curHp / maxHp * 360), and the shield
            // must be gone 1.5 s later.
            runner.Execute("reborn");
            Assert.False(Player.isDead);
            Assert.Equal(GameData.Instance.maxHp, GameData.Instance.curHp);
            Assert.True(Player.isShield);
            Assert.Equal("360", TestGame.Field(runner.Execute("wait 1.5"), "hp"));
            Assert.False(Player.isShield);
        }

        [Fact]
        public void TheMagnetButtonSpendsAStockedMagnetFirstThenTenJewels()
        {
            // One stocked magnet and 15 jewels: the first press uses the magnet and leaves 15
            // jewels. The second press, once the first magnet ends within 6 s, costs ten jewels,
            // 15 - 10 = 5.
            var runner = TestGame.Start(TestGame.Level2 + "\nItem_Magnet=1\nItem_Jewel=15");
            Assert.Equal("x1", TestGame.Field(runner.Execute("wait 2"), "magnet"));
            runner.Execute("magnet");
            Assert.True(Player.isMagnet);
            Assert.Equal("x0", TestGame.Field(runner.Execute("wait 1"), "magnet"));
            Assert.Equal(15, Data.GetItemNum(PlayerData.ItemType.Jewel));

            TestGame.RunUntil(() => !Player.isMagnet, 6f);
            // A short wait after the magnet ends, then the press must not report disabled.
            runner.Execute("wait 0.2");
            Assert.DoesNotContain("disabled", runner.Execute("magnet"));
            Assert.True(Player.isMagnet);
            Assert.Equal(5, Data.GetItemNum(PlayerData.ItemType.Jewel));

            // A flight ends the magnet, so the button is free again after it.
            Player.Fly(1f);
            // The Fly(1f) flight has to end within 10 s, and the magnet must be off after it.
            TestGame.RunUntil(() => !Player.isFly, 10f);
            Assert.False(Player.isMagnet);
        }

        [Fact]
        public void TheShieldButtonOpensProtectShieldAndStockedShieldsAreUsedAtOnce()
        {
            var runner = TestGame.Start(TestGame.Level2);
            runner.Execute("wait 2");
            // With no shield in stock, the shield button opens the ProtectShield module and pauses
            // the game.
            string status = runner.Execute("shield");
            Assert.StartsWith("[GameScene ProtectShield]", status);
            Assert.True(GameData.Instance.IsPause);

            // What the shield shop (not part of this code) does on a purchase.
            Data.AddItemNum(PlayerData.ItemType.ProtectShield, 2);
            // Adding two shields while the module is open uses one at once, so isOnceShield is set
            // and the count is 2 - 1 = 1.
            Assert.True(Player.isOnceShield);
            Assert.Equal(1, Data.GetItemNum(PlayerData.ItemType.ProtectShield));

            // Resume returns to GamePlayerUI, and one second later the state field must read
            // running,shielded.
            Assert.StartsWith("[GameScene GamePlayerUI]", runner.Execute("resume"));
            Assert.Equal("running,shielded", TestGame.Field(runner.Execute("wait 1"), "state"));
        }

        [Fact]
        public void TheHudCountsUpToScoreAndCoinsAndTheHpBarFollowsHp()
        {
            var runner = TestGame.Start(TestGame.Level2);
            GameData data = GameData.Instance;
            // The coin field counts up: just after curCoin reaches 3 it still shows less, and one
            // more second of waiting, even while paused, must bring it to curCoin exactly.
            TestGame.RunUntil(() => data.curCoin >= 3, 20f);
            Assert.True(int.Parse(TestGame.Field(runner.Execute("pause"), "coin")) < data.curCoin);
            Assert.Equal(data.curCoin.ToString(), TestGame.Field(runner.Execute("wait 1"), "coin"));
            runner.Execute("resume");

            // Past the first monster and the gap (a fall costs 100 HP), then still for the count-ups.
            TestGame.RunTo(420f);
            runner.Execute("pause");
            string status = runner.Execute("wait 1");
            // While paused, the score field must equal curScore truncated to an int.
            Assert.Equal(((int)data.curScore).ToString(), TestGame.Field(status, "score"));
            Assert.True(data.curHp < data.maxHp);
            // The hp field is the bar width curHp / maxHp * 360, but at least 40, rounded. For
            // example, half HP gives 180, and 5% gives 18, which is raised to 40.
            float width = Mathf.Max(40f, data.curHp / data.maxHp * 360f);
            Assert.Equal(System.Math.Round(width).ToString(), TestGame.Field(status, "hp"));

            // A hidden HUD no longer follows the score.
            GamePlayerUIControllor hud = GamePlayerUIControllor.Instance;
            hud.Hide();
            data.curScore += 100;
            EngineLoop.Advance(1f);
            // The text keeps the score shown before Hide, although curScore grew by 100 and a
            // second passed.
            Assert.Equal(TestGame.Field(status, "score"), hud.textScoreCount.text);
        }

        [Fact]
        public void TheNewPlayerGuideRunsItsThirteenStepsAndItsTapsPressTheGuidedButton()
        {
            // An empty config starts the run on which the new-player guide plays, as the checks
            // after the loop require.
            var runner = TestGame.Start("");
            string path = PlayerPrefs.FilePath;
            // Every reply is appended with a trailing ';', so each "Guide Step n;" event can be
            // matched exactly. Before the guide, jump is refused because JumpButton is hidden.
            string log = runner.Execute("jump") + ";";
            Assert.Contains("JumpButton is hidden", log);
            int taps = 0;
            while (!GameData.Instance.IsWin)
            {
                // Each pass waits up to 30 s for a guide prompt or the win. A prompt must pause
                // the game. Tapping the button it shows (jump when goJumpGuide is active, else
                // attack) must unpause and act: one more jump, or an attack in progress.
                TestGame.RunUntil(() => UIGuideControllor.Instance.IsShowing() || GameData.Instance.IsWin, 30f);
                log += runner.Status() + ";";
                if (GameData.Instance.IsWin) break;
                Assert.True(GameData.Instance.IsPause);
                bool jump = UIGuideControllor.Instance.goJumpGuide.activeSelf;
                int jumps = Player.curJumpCount;
                string tapped = runner.Execute(jump ? "jump" : "attack");
                log += tapped + ";";
                Assert.Contains("tapped the guide", tapped);
                taps++;
                Assert.False(GameData.Instance.IsPause);
                Assert.True(jump ? Player.curJumpCount == jumps + 1 : Player.isAttacking);
            }
            // Steps 0 to 12 must each be logged, while exactly 11 taps are made in the loop.
            for (int step = 0; step < 13; step++)
                Assert.Contains("[Event] Guide Step " + step + ";", log);
            Assert.Equal(11, taps);
            Assert.Contains("Guide done", log);
            // Finishing the guide clears the new-player state both in PlayerData and in the prefs
            // file read back from disk.
            Assert.False(Data.GetNewPlayerState());
            Assert.Contains("NewPlayer=0", File.ReadAllText(path));
        }

        [Fact]
        public void PayDialogTextsShowThePriceInPlaceOfTheYuanSign()
        {
            var runner = TestGame.Start(TestGame.Level2);
            runner.Execute("wait 2");
            runner.Execute("gift");
            GameTreasureControllor panel = GameTreasureControllor.Instance;
            Assert.True(panel.IsShowing());
            // Each panel text is compared whole, so the exact wording with the price, the top
            // colour of hint1 and both font sizes are all pinned by this test.
            Assert.Equal("10元领取", panel.buyButtonText.text);
            Assert.Equal("一折礼包", panel.hint1Text.text);
            Assert.Equal("仅需10元", panel.hint2Text.text);
            Assert.Equal(new Color(1f, 0.9f, 0.2f, 1f), panel.hint1Text.FontColorTop);
            Assert.Equal(24f, panel.hint1Text.FontSize);
            Assert.Equal(18f, panel.hint2Text.FontSize);
            Assert.True(panel.goCancelButton != null && panel.goCancelButton.activeSelf, "the offer's cancel button shows");
        }
    }
}
