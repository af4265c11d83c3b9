/*
 * Drives the game's screens through the runner returned by TestGame.Start. Execute sends a text
 * command such as "wait 2", "buy", "pause" or "restart" and returns a status string. Its leading
 * bracket names the scene and screen, and TestGame.Field reads single fields out of it. Tests pair
 * these strings with the singletons to check payments, the win sequence, where restart leads, the
 * skill shop and pausing.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The screens of issue 5: pay panels, the win hint, restart, the skill shop, the back key.</summary>
    public class ScreenTests
    {
        /// <summary>
        /// Reads PlayerData.Instance on each call, so it follows any reload.
        /// </summary>
        static PlayerData Data { get { return PlayerData.Instance; } }

        [Fact]
        public void APaidOfferGivesNothingUntilPaid()
        {
            var runner = TestGame.Start(TestGame.Level2 + "\nItem_Jewel=5");
            runner.Execute("wait 2");
            // With only 5 jewels, "magnet" does not buy; it opens the gift pack panel.
            Assert.Contains("panel=giftpack(6元购买)", runner.Execute("magnet"));

            string status = runner.Execute("buy");
            // A pay answered unpaid leaves jewels at 5, the panel up, the game paused and no
            // magnet.
            Assert.Contains("Pay JewelGift not paid", status);
            Assert.Equal(5, Data.GetItemNum(PlayerData.ItemType.Jewel));
            Assert.True(GiftPackageControllor.Instance.IsShowing());
            Assert.True(GameData.Instance.IsPause);
            Assert.False(PlayerController.Instance.isMagnet);

            // Paid: the pack's 20 jewels, then its callback buys the magnet for 10 and the run goes on.
            Billing.TestAnswersPaid = true;
            runner.Execute("buy");
            // 5 jewels plus the pack's 20, minus 10 for the magnet, leaves 15.
            Assert.Equal(15, Data.GetItemNum(PlayerData.ItemType.Jewel));
            Assert.True(PlayerController.Instance.isMagnet);
            Assert.False(GameData.Instance.IsPause);
            Assert.False(GiftPackageControllor.Instance.IsShowing());
        }

        [Fact]
        public void TheFreeGiftOfTheGiftBagFliesThePlayerFiveSeconds()
        {
            var runner = TestGame.Start(TestGame.Level2);
            // Gets the player over the wall at 816, so the treasure panel can come up within 60 s.
            TestGame.JumpOverWallFrom(runner, 800f);
            TestGame.RunUntil(() => GameTreasureControllor.Instance.IsShowing(), 60f);
            Assert.Contains("panel=treasure(免费领取)", runner.Status());
            Assert.True(GameData.Instance.IsPause);

            // The free gift needs no payment: the buy answers "taken", flight starts and the game
            // resumes at once.
            Assert.Contains("Pay FreeYizeGift taken", runner.Execute("buy"));
            float start = Time.time;
            Assert.True(PlayerController.Instance.isFly);
            Assert.False(GameData.Instance.IsPause);
            TestGame.RunUntil(() => PlayerController.Instance.isFlyFixPos || !PlayerController.Instance.isFly, 10f);
            // Flight ends, or reaches its fixed position, 5 s after taking the gift, within 0.2.
            Assert.InRange(Time.time - start, 4.8f, 5.2f);
        }

        [Fact]
        public void TheWinHintLeadsToTheScoreModule()
        {
            var runner = TestGame.Start("GameMode=Level\nSelectedLevel=1\nCurrentChallengeLevel=2\nNewPlayer=0");
            // Gets past the wall from 503 so the level can be won within 60 s.
            TestGame.JumpOverWallFrom(runner, 503f);
            TestGame.RunUntil(() => GameData.Instance.IsWin, 60f);
            float winX = PlayerController.Instance.transform.position.x;
            string status = runner.Status();
            Assert.Contains("[GameScene HintInGame]", status);
            Assert.Contains("buttons=none", status);
            Assert.Contains("Hint: Win", status);
            // The pause button's collider is off during the win hint, so the player cannot pause
            // the ending.
            Assert.False(GamePlayerUIControllor.Instance.goPuaseButton.GetComponent<BoxCollider>().enabled);

            status = runner.Execute("wait 1");
            Assert.StartsWith("[GameScene HintInGame]", status);
            // Meanwhile the player has run out, the background standing, and stopped at the stop prop 10 on.
            Assert.Equal("0", TestGame.Field(status, "bg"));
            Assert.True(PlayerController.Instance.isStopRun);
            // The player stops at the stop prop 10 past the win point, within 1.
            Assert.InRange(PlayerController.Instance.transform.position.x, winX + 9f, winX + 11f);
            Assert.StartsWith("[GameScene GameEndingScore]", runner.Execute("wait 1"));
        }

        [Fact]
        public void RestartGoesToLevelSelectOnceUnderTheDoubleCoinRule()
        {
            var runner = TestGame.Start(TestGame.Level2);
            runner.Execute("pause");
            // The first restart leads to the level select.
            Assert.StartsWith("[UIScene LevelSelect]", runner.Execute("restart"));
            runner.Execute("play");
            runner.Execute("pause");
            // A second restart in the same session stays in the game scene.
            Assert.StartsWith("[GameScene GamePlayerUI]", runner.Execute("restart"));

            // With ForeverDoubleCoin set, even the first restart stays in the game scene.
            runner = TestGame.Start(TestGame.Level2 + "\nForeverDoubleCoin=1");
            runner.Execute("pause");
            Assert.StartsWith("[GameScene GamePlayerUI]", runner.Execute("restart"));
        }

        [Fact]
        public void TheSkillShopBuysWithEnoughCoinsNotWithTooFewAndHandsUsedSkillsToTheNextRun()
        {
            var runner = TestGame.Start(TestGame.Level2);
            runner.Execute("pause");
            runner.Execute("restart");

            Assert.Contains("coin=200 jewel=20 | 1 StartFly x1 300 Coin [on]", runner.Execute("buy 1"));
            // Skill 2 costs 500 and cannot be bought: its count stays 0 and coins stay 200.
            string status = runner.Execute("buy 2");
            Assert.Contains("coin=200", status);
            Assert.Contains("2 DeadFly x0 500 Coin [off]", status);
            // The gift pack panel opens in place of that purchase, and the next command closes it.
            Assert.Contains("panel=giftpack(6元购买)", status);
            runner.Execute("close");
            Assert.Contains("3 RoleRelay x1 10 Jewel [on]", runner.Execute("buy 3"));
            // "use 3" turns the bought RoleRelay off without selling it.
            Assert.Contains("3 RoleRelay x1 10 Jewel [off]", runner.Execute("use 3"));

            // The UI scene's mode select saves the mode; start fly is a WuJin skill.
            UnityEngine.PlayerPrefs.SetString("GameMode", "WuJin");
            runner.Execute("play");
            Assert.Contains("flying", TestGame.Field(runner.Execute("wait 2"), "state"));
            // The run uses the one StartFly, while the RoleRelay turned off stays at 1 with its
            // skill off.
            Assert.Equal(0, Data.GetItemNum(PlayerData.ItemType.StartFly));
            Assert.Equal(1, Data.GetItemNum(PlayerData.ItemType.RoleRelay));
            Assert.False(Data.GetRoleRelaySkill());
        }

        [Fact]
        public void TheBackKeyAndThePauseButtonPauseAndResumeGoesOn()
        {
            var runner = TestGame.Start(TestGame.Level2);
            runner.Execute("wait 2");
            // The back key and the pause button must each pause and resume the same way.
            foreach (string command in new[] { "back", "pause" })
            {
                string paused = runner.Execute(command);
                Assert.StartsWith("[GameScene GamePause]", paused);
                // Distance does not change during a 1 s wait while paused.
                Assert.Equal(TestGame.Field(paused, "dist"), TestGame.Field(runner.Execute("wait 1"), "dist"));

                Assert.StartsWith("[GameScene GamePlayerUI]", runner.Execute("resume"));
                float x = PlayerController.Instance.transform.position.x;
                Assert.Equal("running", TestGame.Field(runner.Execute("wait 1"), "state"));
                // After resuming, the player covers more than 10 in 1 s.
                Assert.True(PlayerController.Instance.transform.position.x > x + 10);
            }
        }
    }
}
