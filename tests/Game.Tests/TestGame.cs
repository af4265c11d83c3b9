using System;
using System.IO;
using GameSceneExample;
using UnityEngine;
using Xunit;

// The engine stand-in and the game's singletons are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the example's game scene on a fresh PlayerPrefs file holding the given lines.</summary>
    static class TestGame
    {
        public const string Level2 = "GameMode=Level\nSelectedLevel=2\nCurrentChallengeLevel=2\nNewPlayer=0";
        public const string WuJin = "GameMode=WuJin\nNewPlayer=0\nCurrentChallengeLevel=3";

        static string path;

        public static Runner Start(string prefs = "")
        {
            // A new file each time, so PlayerPrefs reads it afresh; the last test's file goes.
            if (path != null) File.Delete(path);
            path = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");
            File.WriteAllText(path, prefs);
            AutoGiftChecker.iEnterLevelSelectTimes = 0;
            Billing.TestAnswersPaid = false;
            Runner runner = new Runner();
            runner.Start(path);
            return runner;
        }

        /// <summary>Steps frames until the condition holds; fails after maxSeconds of game time.</summary>
        public static void RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.time + maxSeconds;
            while (!condition())
            {
                Assert.True(Time.time < end, "condition not reached in " + maxSeconds + " s");
                EngineLoop.Step();
            }
        }

        /// <summary>Runs until the player has reached x.</summary>
        public static void RunTo(float x)
        {
            RunUntil(() => PlayerController.Instance.transform.position.x >= x, 200f);
        }

        /// <summary>The value after "key=" in a status line, up to the next space.</summary>
        public static string Field(string status, string key)
        {
            int start = status.IndexOf(" " + key + "=");
            Assert.True(start >= 0, key + " not in: " + status);
            start += key.Length + 2;
            int end = status.IndexOf(' ', start);
            return end < 0 ? status.Substring(start) : status.Substring(start, end - start);
        }

        /// <summary>From x, a jump and a second jump at its top: clears a 4-high wall about 12 ahead.</summary>
        public static void JumpOverWallFrom(Runner runner, float x)
        {
            RunTo(x);
            runner.Execute("jump");
            runner.Execute("wait 0.3");
            runner.Execute("jump");
        }
    }
}
