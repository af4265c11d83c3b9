using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules in GameData, Section's layout format, the data tables, the model skills.</summary>
    public class RulesTests
    {
        [Fact]
        public void ExtraHpDrainsFirstGainRefillsBaseOnlyAndMpIsCapped()
        {
            EngineLoop.Reset();
            GameData data = new GameObject("GameData").AddComponent<GameData>();
            data.maxHp = 100;
            data.curHp = 100;
            data.extraHp = 50;

            data.curHp = 120;
            Assert.Equal(20f, data.extraHp);
            data.curHp = 80;
            Assert.Equal(0f, data.extraHp);
            Assert.Equal(80f, data.curHp);
            data.curHp = 130;
            Assert.Equal(100f, data.curHp);
            Assert.Equal(0f, data.extraHp);

            data.curMp = 150;
            Assert.Equal(100f, data.curMp);
        }

        [Fact]
        public void LayoutStringIsParsedWithDefaults()
        {
            // Also on a device whose locale writes the decimal point as a comma.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            List<ItemContentStru> items;
            try
            {
                items = Section.ExplainContentStr(
                    "CutterObs^27*1*0^^^1|Road40^40*0*0^0*0.5*0*0.5^2*2*2|SmallCoinProp^5*1.5*0^");
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            Assert.Equal(new[] { "CutterObs", "Road40", "SmallCoinProp" }, items.Select(i => i.prefabName));
            Assert.Equal(new Vector3(27, 1, 0), items[0].pos);
            Assert.Equal(Quaternion.identity, items[0].rotate);
            Assert.Equal(Vector3.one, items[0].scale);
            Assert.Equal("1", items[0].otherInfo);
            Assert.Equal(new Quaternion(0, 0.5f, 0, 0.5f), items[1].rotate);
            Assert.Equal(new Vector3(2, 2, 2), items[1].scale);
            Assert.Equal("", items[1].otherInfo);
            Assert.Equal(Vector3.one, items[2].scale);
        }

        [Theory]
        [InlineData(101, 2)] // model 1 has at most 2 jumps
        [InlineData(209, 2)] // model 2 (at most 4) below level 10
        [InlineData(214, 3)] // 1 + 14 / 5
        [InlineData(230, 4)] // 1 + 30 / 5 = 7, capped at model 2's 4
        public void JumpCountComesFromModelAndLevel(int model, int jumps)
        {
            TestGame.Start(TestGame.Level2 + "\nSelectedModel=" + model);
            Assert.Equal(jumps, GameData.Instance.jumpMaxCount);

            TestGame.RunTo(20f);
            for (int i = 0; i <= jumps; i++)
            {
                PlayerController.Instance.BtnDownJump();
                EngineLoop.Advance(0.1f);
            }
            Assert.Equal(jumps, PlayerController.Instance.curJumpCount);
        }

        [Fact]
        public void WuJinRandomBoxSkillServesOneRunAndExtraPowerAddsHp()
        {
            // RandomBoxData row 4: AddHP 100. Model 101 has 300 HP; extra power adds half the HP.
            TestGame.Start(TestGame.WuJin + "\nRandomBoxSkill=4\nExtraPowerSkill=1");
            GameData data = GameData.Instance;
            Assert.Equal(400f, data.maxHp);
            Assert.Equal(200f, data.extraHp);
            Assert.Equal(600f, data.curHp);
            Assert.Equal(0, PlayerData.Instance.GetRandomBoxSkill());
            Assert.False(PlayerData.Instance.GetExtraPowerSkill());

            // Box 4's HP and the extra power served their run. Row 1 for the next: 20 % less damage,
            // so the cutter's 20 hurts 16.
            PlayerData.Instance.SetRandomBoxSkill(1);
            ReloadGameScene();
            data = GameData.Instance;
            Assert.Equal(300f, data.curHp);
            Assert.Equal(0f, data.extraHp);
            TestGame.RunTo(50f);
            SceneTests.Spawn<CutterObs>("CutterObs", 10f, 1f, "1");
            TestGame.RunUntil(() => data.curHp < 300f, 2f);
            Assert.Equal(284f, data.curHp);
        }

        // ModelData rows: type 1 kill score 100 +5 a level, bonus 0, mid skill addScore; type 2: 110 +5,
        // 0.05, addDoubleKillScore; type 3: 120 +6, 0.1, add2BaiKillScore; type 4: 130 +6, 0.15,
        // addFivePreCoin. Mid level 10 for all.
        [Theory]
        [InlineData(109, 0f, 140f, 1f)]     // below the mid level: no skill
        [InlineData(110, 0.5f, 145f, 1f)]   // addScore: +0.5 score bonus
        [InlineData(220, 0.05f, 410f, 1f)]  // addDoubleKillScore: (110 + 5 * 19) * 2
        [InlineData(310, 0.1f, 274f, 1f)]   // add2BaiKillScore: 120 + 6 * 9 + 100
        [InlineData(410, 0.15f, 184f, 1.5f)] // addFivePreCoin: coins x1.5
        public void SelfSkillsPastTheMidLevelRaiseScores(int model, float scoreBonus, float killScore, float coinMulti)
        {
            TestGame.Start(TestGame.Level2 + "\nSelectedModel=" + model);
            GameData data = GameData.Instance;
            Assert.Equal(scoreBonus, data.scoreAddtionPercent, 4);
            Assert.Equal(killScore, data.killOneMonsterGetScore, 4);
            Assert.Equal(coinMulti, data.curMulti, 4);
        }

        /// <summary>Loads the game scene again on the same player data, as a restart does.</summary>
        static void ReloadGameScene()
        {
            PlayerController before = PlayerController.Instance;
            GlobalConst.SceneName = SceneType.GameScene;
            LoadingPage.Instance.LoadScene();
            TestGame.RunUntil(() => PlayerController.Instance != before && PlayerController.Instance.isStartRun, 10f);
        }
    }
}
