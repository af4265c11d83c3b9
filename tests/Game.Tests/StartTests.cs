/*
 * Starts the game scene from a prefs text, drives it with text commands, and checks the fields of
 * the status line that each command or Status() returns.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>The start (issue 6) and job 1: runs in each mode through the example's commands.</summary>
    public class StartTests
    {
        [Fact]
        public void AFewSecondsWithAJumpAndAnAttackShowDistanceScoreAndHpOnTheHud()
        {
            var runner = TestGame.Start(TestGame.Level2);
            runner.Execute("wait 2");
            // The jump is read from the status that the jump command itself returns, before any
            // further waiting.
            Assert.Equal("jumping", TestGame.Field(runner.Execute("jump"), "state"));
            runner.Execute("wait 1");
            // Contains rather than Equal lets the state hold more than just the attacking word.
            Assert.Contains("attacking", TestGame.Field(runner.Execute("attack"), "state"));

            string status = runner.Execute("wait 1");
            Assert.True(int.Parse(TestGame.Field(status, "dist")) > 0);
            // The HUD fields are the singleton's values truncated to int, so a distance of 12.9
            // must show as 12.
            Assert.Equal(((int)GameData.Instance.distance).ToString(), TestGame.Field(status, "dist"));
            Assert.Equal(((int)GameData.Instance.curScore).ToString(), TestGame.Field(status, "score"));
            Assert.Equal("360", TestGame.Field(status, "hp"));
        }

        [Fact]
        public void LevelModeShowsTheMissionsAndWuJinTheDailyLetters()
        {
            string level = TestGame.Start(TestGame.Level2).Status();
            Assert.Contains("stars=1 [收集 0/20, 达到 2000]", level);
            Assert.DoesNotContain("letters=", level);

            string wuJin = TestGame.Start(TestGame.WuJin).Status();
            Assert.Equal("00000", TestGame.Field(wuJin, "letters"));
            Assert.DoesNotContain("stars=", wuJin);
        }
    }
}
