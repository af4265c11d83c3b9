/*
 * Runs a live game through TestGame and checks how placed scene pieces act on the player, the
 * score and the pools. Every test starts a level from a settings string and runs the player to a
 * distance. It then places items ahead with Spawn, advances the engine until a condition holds,
 * and asserts on the GameData and PlayerController singletons or on pool contents. Spawn follows a
 * section's order: pool spawn, position relative to the player's x, layout id, then Init. Attack
 * and KillIn press attack and step one frame. Active, Absorbing and SectionNames read what is
 * currently out in the scene.
 */
using System.Linq;
using GameAchievementSystem;
using PathologicalGames;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The scene pieces in a running game: pickups, monsters, obstacles, shields, falls,
    /// monster space, sections, road triggers, bullets, animation callbacks, the prefab collection.
    /// Level 2 positions (player x) come from its LevelData/SectionData/RoadGroupData/ItemGroupData.</summary>
    public class SceneTests
    {
        /// <summary>
        /// Both properties read the singleton on each call, so after a scene reload they return the
        /// new instance rather than the one from the first load.
        /// </summary>
        static PlayerController Player { get { return PlayerController.Instance; } }
        static GameData Data { get { return GameData.Instance; } }

        /// <summary>Puts an item from ItemsPool ahead of the player as a Section does: spawn, the
        /// layout's id, Init.</summary>
        internal static T Spawn<T>(string prefab, float ahead, float y, string id = "") where T : ItemBase
        {
            // The prefab name must be one the "ItemsPool" pool can spawn.
            Transform item = PoolManager.Pools["ItemsPool"].Spawn(prefab);
            // Only x is relative to the player; y is absolute and z is always 0, so "ahead" is the
            // distance the player must still run before reaching the item.
            item.position = new Vector3(Player.transform.position.x + ahead, y, 0f);
            // The id plays the role of the layout string's last field, for example "1" in
            // "CutterObs^27*1*0^^^1"; an empty id gives the item none.
            ItemOtherInfo.Instance.SetOtherInfoOfTrans(item, id);
            T script = item.GetComponent<T>();
            // Init runs last, once the item already stands at its place and carries its id.
            script.Init();
            return script;
        }

        /// <summary>
        /// Looks only at direct children of the pool's transform and matches by name prefix, so any
        /// active instance whose name begins with the given text counts.
        /// </summary>
        static bool Active(string poolName, string name)
        {
            return PoolManager.Pools[poolName].transform.Cast<Transform>()
                .Any(t => t.gameObject.activeInHierarchy && t.name.StartsWith(name));
        }

        static void Attack()
        {
            // One engine step follows the press, so the kill, score and MP changes the attack
            // causes can be asserted on the next line.
            Player.BtnDownAttack();
            EngineLoop.Step();
        }

        [Fact]
        public void PickupAddsScoreWithBonusAndCoinsWithMultiplier()
        {
            // Model 301: score bonus 0.1; the forever double coin makes coins count twice.
            TestGame.Start(TestGame.Level2 + "\nSelectedModel=301\nForeverDoubleCoin=1");
            TestGame.RunTo(50f);
            // 10 coins, doubled by ForeverDoubleCoin, give the 20 asserted below.
            CoinProp coin = Spawn<CoinProp>("LargeCoinProp", 8f, 1.5f);      // 10 coins
            ScoreProp star = Spawn<ScoreProp>("LargeStarScoreProp", 12f, 1.5f); // 200 score

            // Only the star is waited for; the coin lies nearer (8 ahead against 12), so it is
            // expected to be gone by then.
            TestGame.RunUntil(() => !star.gameObject.activeSelf, 2f);

            Assert.False(coin.gameObject.activeSelf);
            Assert.Equal(20, Data.curCoin);
            // The star's 200 score plus model 301's 0.1 bonus: 200 * 1.1 = 220.
            Assert.Equal(220f, Data.curScore, 3);
        }

        static CoinProp[] Absorbing()
        {
            // Counts only active coins already flying to the player, not coins lying in place.
            return Object.FindObjectsOfType<CoinProp>().Where(c => c.gameObject.activeInHierarchy && c.isUseAbsorbing).ToArray();
        }

        [Fact]
        public void ChangeWaveTurnsACutterAndAMonsterAheadIntoCoinsThatFlyIn()
        {
            TestGame.Start(TestGame.Level2);
            TestGame.RunTo(50f);
            float hp = Data.curHp;
            Spawn<ChangeProp>("ChangeToCoinProp", 6f, 1.5f);
            CutterObs cutter = Spawn<CutterObs>("CutterObs", 20f, 1f, "1");
            MonsterObs monster = Spawn<MonsterObs>("BaertanMonster", 26f, 1f, "3");

            // The wave reaches the cutter first: it is now a MiddleCoinProp flying in from afar.
            TestGame.RunUntil(() => !cutter.gameObject.activeSelf, 1f);
            // Exactly one coin is flying at this point: the cutter after the wave converted it.
            Assert.Single(Absorbing());
            Assert.True(monster.gameObject.activeSelf);

            TestGame.RunUntil(() => !monster.gameObject.activeSelf, 1f);
            // The monster's kill is counted without any attack, because the wave converted it.
            Assert.Equal(1, Data.baertanKillCount);  // counted, though never attacked
            // Plus gold group 12's three middle coins, all flying to the player.
            CoinProp[] coins = Absorbing();
            // One coin from the cutter, one from the monster, plus gold group 12's three coins: 4
            // in all, each a MiddleCoin.
            Assert.Equal(4, coins.Length);
            Assert.All(coins, c => Assert.Equal(CoinProp.CoinPropType.MiddleCoin, c.coinPropType));
            int coin = Data.curCoin;
            TestGame.RunUntil(() => coins.All(c => !c.gameObject.activeSelf), 1f);
            // Each middle coin is worth 3, so the four add 4 * 3 = 12 coins.
            Assert.Equal(coin + 4 * 3, Data.curCoin);
            // Unchanged HP shows neither the cutter nor the monster touched the player before
            // converting.
            Assert.Equal(hp, Data.curHp);
        }

        [Fact]
        public void MagnetPropPullsInCoinsOutOfReachForItsConfiguredTime()
        {
            TestGame.Start(TestGame.Level2);
            TestGame.RunTo(50f);
            // A shorter magnet still runs when the prop's comes; the prop's time counts in full.
            Player.Magnet(1f);
            // The id "2" is the key passed to PropConfigData.GetTime below for this prop's
            // duration.
            MagnetProp prop = Spawn<MagnetProp>("MagnetProp", 6f, 1.5f, "2");
            CoinProp high = Spawn<CoinProp>("LargeCoinProp", 20f, 8f);  // far above the player's head
            TestGame.RunUntil(() => !prop.gameObject.activeSelf, 1f);
            // Timing starts when the prop has been picked up, which is when its own magnet begins.
            float start = Time.time;
            int coin = Data.curCoin;

            // The coin at y 8 is out of reach of a normal run, so only the magnet can bring it in.
            TestGame.RunUntil(() => high.isUseAbsorbing, 2f);
            TestGame.RunUntil(() => !high.gameObject.activeSelf, 1f);
            Assert.Equal(coin + 10, Data.curCoin);

            TestGame.RunUntil(() => !Player.isMagnet, 10f);
            // The magnet lasts the prop's configured time within 0.1 s, so the earlier 1 s magnet
            // neither shortened nor lengthened it.
            Assert.InRange(Time.time - start, PropConfigData.Instance.GetTime(2) - 0.1f, PropConfigData.Instance.GetTime(2) + 0.1f);
            // Once the magnet ends, the magnet check sphere's radius is 3.
            Assert.Equal(3f, MagnetCheck.Instance.GetComponent<SphereCollider>().radius);
        }

        [Fact]
        public void AiLeiVolleyCutterHurtsEvenOnAnInstanceKnockedAwayBefore()
        {
            TestGame.Start(TestGame.Level2);
            TestGame.RunTo(50f);
            FlyCutterObs knocked = Spawn<FlyCutterObs>("FlyCutter", 60f, 4f);
            // Knocked away, the cutter leaves play and its pooled instance becomes free for reuse.
            knocked.AttackAway();
            TestGame.RunUntil(() => !knocked.gameObject.activeSelf, 2f);

            // The AiLei monster with id "5" stands 40 ahead and fires its volley within the 5 s
            // wait.
            Spawn<AiLeiMonsterObs>("AiLeiMonster", 40f, 1f, "5");
            float hp = Data.curHp;
            TestGame.RunUntil(() => Data.curHp < hp, 5f);

            // The first cutter of the volley reuses the knocked one and hurts as its AiLei says.
            Assert.True(knocked.gameObject.activeSelf);
            // The damage is MonsterData's cutter hurt for row 5, even though the instance was
            // knocked away before.
            Assert.Equal(hp - MonsterData.Instance.GetCutterHurt(5), Data.curHp);
        }

        [Fact]
        public void LetterPropInWuJinShowsAndCompletesTheFirstUnfinishedDailyMission()
        {
            // The saved state marks the first daily mission as done, so the second slot is the
            // first unfinished one.
            var runner = TestGame.Start(TestGame.WuJin + "\nDailyMissionState=1,0,0,0,0");
            TestGame.RunTo(50f);
            // The status "letters" field mirrors the mission state as one digit per mission.
            Assert.Equal("10000", TestGame.Field(runner.Status(), "letters"));
            LetterProp letter = Spawn<LetterProp>("LetterProp", 8f, 1.5f);
            // The letter shows the child whose name starts with "Letter_Shi", the letter of the
            // first unfinished mission.
            Assert.Contains(letter.transform.Cast<Transform>(), t => t.name.StartsWith("Letter_Shi"));

            TestGame.RunUntil(() => !letter.gameObject.activeSelf, 2f);

            // Taking the letter completes the second mission and leaves the others untouched.
            Assert.Equal(new[] { 1, 1, 0, 0, 0 }, PlayerData.Instance.GetDailyMissionState());
            Assert.Equal("11000", TestGame.Field(runner.Status(), "letters"));
        }

        [Fact]
        public void BackgroundScrollsWhileRunningStopsWhenBlockedAndTriplesInFlight()
        {
            // Level 2's RoadWall: section 204 starts at 726, the road at 80, its wall at 10 more.
            var runner = TestGame.Start(TestGame.Level2);
            // Measures the last strip of the background's move list.
            Transform strip = BackgroundControl.Instance.moveList.Last().transform;
            // Records x, advances 0.5 s and returns how far the strip moved toward smaller x, so
            // scrolling while running gives a positive value.
            System.Func<float> scroll = () => { float x = strip.localPosition.x; EngineLoop.Advance(0.5f); return x - strip.localPosition.x; };
            TestGame.RunTo(50f);
            float run = scroll();
            Assert.True(run > 1f, "no scroll while running: " + run);

            // The wall stands at 726 + 80 + 10 = 816, so a run to 800 ends with the player blocked
            // before it.
            TestGame.RunTo(800f);
            TestGame.RunUntil(() => Player.isStay, 2f);
            Assert.Equal("blocked", TestGame.Field(runner.Status(), "state"));
            // Blocked means standing at most 6 short of the wall at 816.
            Assert.InRange(Player.transform.position.x, 810f, 816f);
            // The background does not move while the player is blocked.
            Assert.Equal(0f, scroll());

            // Placed only 1 ahead, the fly prop is picked up almost at once, even while the player
            // stands still.
            Spawn<FlyProp>("FlyProp", 1f, 1.5f, "1");
            TestGame.RunUntil(() => Player.isFly, 1f);
            // In flight the strip moves three times as far per 0.5 s as it did while running,
            // within 0.1.
            Assert.InRange(scroll(), 3 * run - 0.1f, 3 * run + 0.1f);
        }

        [Fact]
        public void AttackKillsMonsterForScoreMpCountAndCoinDrop()
        {
            TestGame.Start(TestGame.Level2);
            TestGame.RunTo(50f);
            MonsterObs monster = Spawn<MonsterObs>("BaertanMonster", 14f, 1f, "3");
            // The attack waits until MonsterCheck has the monster in range; pressing earlier would
            // miss.
            TestGame.RunUntil(() => MonsterCheck.Instance.monsterList.Contains(monster), 2f);
            float mp = Data.curMp;

            Attack();

            Assert.Equal(1, Data.baertanKillCount);
            Assert.Equal(1, Data.curKillMonsterNum);
            Assert.Equal(100f, Data.curScore);     // model 101's kill score, a normal kill
            Assert.Equal(mp + 10, Data.curMp);     // MonsterData row 3
            Assert.Equal(10, Data.curCoin);        // Level 2 drops coin=10 for a small monster
            Assert.True(Active("DropItemPool", "coin"));
            Assert.Equal(1, PlayerPrefs.GetInt("Achievement_" + AchievementType.Kill_Baertan));
            // The monster leaves play some time after the kill, not in the same frame.
            TestGame.RunUntil(() => !monster.gameObject.activeSelf, 2f);
        }

        [Fact]
        public void PerfectKillsInTheNearRangeRaiseTheStreakAndANormalKillEndsIt()
        {
            TestGame.Start(TestGame.Level2);
            TestGame.RunTo(50f);
            // Model 101 scores 100 a kill; a perfect adds 50 for each step of the streak.
            for (int streak = 1; streak <= 2; streak++)
            {
                float score = Data.curScore;
                // A perfect kill adds 100 + 50 * streak: 150 for the first, 200 for the second.
                KillIn(KillType.Prefect, Spawn<MonsterObs>("BaertanMonster", 14f, 1f, "3"));
                Assert.Equal(streak, MonsterCheck.Instance.prefectTime);
                Assert.Equal(score + 100 + 50 * streak, Data.curScore);
            }
            KillIn(KillType.Normal, Spawn<MonsterObs>("BaertanMonster", 14f, 1f, "3"));
            // A normal kill sets the streak back to 0.
            Assert.Equal(0, MonsterCheck.Instance.prefectTime);
        }

        [Fact]
        public void AMaxLevelModelKillsPerfectAlsoFromTheFarRange()
        {
            // Model 120: mid-level skill addScore, max-level skill perfect; 100 + 5 * 19 a kill.
            TestGame.Start(TestGame.Level2 + "\nSelectedModel=120");
            TestGame.RunTo(50f);
            // A kill in the far range still counts as perfect for a max-level model, so
            // prefectTime becomes 1.
            KillIn(KillType.Normal, Spawn<MonsterObs>("BaertanMonster", 14f, 1f, "3"));
            Assert.Equal(1, MonsterCheck.Instance.prefectTime);
            // The kill score 100 + 5 * 19 = 195 plus the perfect's 50 for streak 1; the 0.5 bonus
            // does not scale the kill score.
            Assert.Equal(195f + 50f, Data.curScore);
            Assert.Equal(0.5f, Data.scoreAddtionPercent);
        }

        [Fact]
        public void AMonsterPushedFromTheNearRangeIntoTheFarOneStaysInReachAsANormalKill()
        {
            TestGame.Start(TestGame.Level2);
            TestGame.RunTo(50f);
            MonsterObs monster = Spawn<MonsterObs>("BaertanMonster", 14f, 1f, "3");
            // Waiting until the kill type is Prefect makes sure the monster is inside the near
            // range first.
            TestGame.RunUntil(() => monster.killType == KillType.Prefect, 2f);
            // Ahead by 4, as a knock-back moves it: out of the near range, still in the far one.
            monster.transform.position += new Vector3(4f, 0f, 0f);
            TestGame.RunUntil(() => monster.killType != KillType.Prefect, 1f);
            Assert.Equal(KillType.Normal, monster.killType);
            // A kill after the push still works, and it resets the streak to 0 rather than raising
            // it.
            Attack();
            Assert.False(monster.isActive);
            Assert.Equal(0, MonsterCheck.Instance.prefectTime);
        }

        /// <summary>Attacks as soon as the monster is in the player's range of that kill type.</summary>
        static void KillIn(KillType range, MonsterObs monster)
        {
            // Waits up to 2 s for the monster to enter that range, and the attack then has to kill
            // it.
            TestGame.RunUntil(() => monster.killType == range, 2f);
            Attack();
            Assert.False(monster.isActive);
        }

        [Fact]
        public void ToughMonsterIsKnockedBackUntilTheThirdHit()
        {
            TestGame.Start(TestGame.Level2);
            TestGame.RunTo(50f);
            // The tough monster's id is "7"; it survives the first two hits.
            MonsterObs monster = Spawn<MonsterObs>("ToughMonster", 14f, 1f, "7");
            for (int hit = 1; hit <= 2; hit++)
            {
                TestGame.RunUntil(() => MonsterCheck.Instance.monsterList.Contains(monster), 3f);
                float x = monster.transform.position.x;
                Attack();
                Assert.True(monster.isActive);
                // Each surviving hit pushes the monster at least 14.9 ahead; the loop then waits
                // for the player to bring it back into range.
                TestGame.RunUntil(() => monster.transform.position.x >= x + 14.9f, 1f);
            }
            TestGame.RunUntil(() => MonsterCheck.Instance.monsterList.Contains(monster), 3f);
            Attack();
            Assert.False(monster.isActive);
            // Only the third hit counts as a kill.
            Assert.Equal(1, Data.curKillMonsterNum);
        }

        [Fact]
        public void ObstaclesHurtOnTouchTheOneTimeShieldAbsorbsTheNextAndATimedShieldLasts()
        {
            TestGame.Start(TestGame.Level2);
            TestGame.RunTo(50f);
            // A cutter, an airship and a monster hurt as their prefabs say (20, 30, 20).
            foreach (var (prefab, id, hurt) in new[] { ("CutterObs", "1", 20), ("AirShipObs", "2", 30), ("BaertanMonster", "3", 20) })
            {
                float before = Data.curHp;
                Spawn<ObstacleBase>(prefab, 10f, 1f, id);
                TestGame.RunUntil(() => Data.curHp < before, 2f);
                // Each touch takes exactly that obstacle's hurt and nothing more.
                Assert.Equal(before - hurt, Data.curHp);
            }

            Spawn<ShieldProp>("ShieldProp", 6f, 1.5f);
            // Picking up the shield prop sets the one-time shield.
            TestGame.RunUntil(() => Player.isOnceShield, 2f);
            float hp = Data.curHp;
            CutterObs cutter = Spawn<CutterObs>("CutterObs", 10f, 1f, "1");
            TestGame.RunUntil(() => !cutter.isActive, 2f);

            // The cutter leaves play without any HP lost, and the one-time shield is used up.
            Assert.Equal(hp, Data.curHp);
            Assert.False(Player.isOnceShield);

            // Once the broken shield's wave has passed, a timed shield (the reborn's) knocks
            // obstacles away and is not used up.
            EngineLoop.Advance(0.5f);
            // The 3 s shield stands in for the reborn's timed shield.
            Player.Shield(3f);
            cutter = Spawn<CutterObs>("CutterObs", 10f, 1f, "1");
            TestGame.RunUntil(() => !cutter.isActive, 2f);
            Assert.Equal(hp, Data.curHp);
            // Unlike the one-time shield, the timed shield is still on after taking the cutter.
            Assert.True(Player.isShield);
        }

        [Fact]
        public void FallIsCarriedBackToTheSafePointAheadForHundredHp()
        {
            // Level 2's gap is x 380..386; the next road (386..426) has its safe point at 406.
            TestGame.Start(TestGame.Level2);
            // Running with no input for up to 40 s is enough to reach the gap at 380.
            TestGame.RunUntil(() => Player.isOutOfRoad, 40f);
            // TakeLog must hold exactly one "OutOfRoad" line, so the player fell once and no
            // second fall followed the carry back.
            Assert.Single(Debug.TakeLog(), line => line == "OutOfRoad"); // one fall, one carry back
            float hp = Data.curHp;

            TestGame.RunUntil(() => !Player.isReborningGoToRoad, 10f);

            // The fall costs exactly 100 HP.
            Assert.Equal(hp - 100, Data.curHp);
            // The player lands at the safe point 406, drifting at most 3 on.
            Assert.InRange(Player.transform.position.x, 406f, 409f);
            Assert.InRange(Player.transform.position.y, -0.1f, 0.5f);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void MonsterSpaceIsEnteredAndLeftThroughTheExitProp(bool byBiggerProp)
        {
            var runner = TestGame.Start(TestGame.Level2);
            TestGame.RunTo(50f);
            if (byBiggerProp) Spawn<BiggerProp>("BiggerProp", 8f, 1.5f);
            else Data.curMp += Data.maxMp;
            TestGame.RunUntil(() => Data.isMonsterSpace, 2f);
            Assert.True(Player.transform.position.y > 400f); // MonsterSpace sits at y 500
            // Entering spends all MP.
            Assert.Equal(0f, Data.curMp);
            float score = Data.curScore;

            // The entry effect plays where the player appears; nothing picks it up; it goes when it ends.
            GameSpaceEnterProp effect = null;
            TestGame.RunUntil(() => (effect = Object.FindObjectOfType<GameSpaceEnterProp>()) != null, 0.5f);
            // The entry effect appears 3 right and 4 above the MonsterSpace origin, within 0.1.
            Assert.True(Vector3.Distance(effect.transform.position, MonsterSpace.Instance.transform.position + new Vector3(3f, 4f, 0f)) < 0.1f);
            float start = Time.time;
            TestGame.RunUntil(() => !effect.gameObject.activeSelf, 3f);
            // The effect lasts 2 s, within 0.1, and then leaves play by itself.
            Assert.InRange(Time.time - start, 1.9f, 2.1f);

            TestGame.RunUntil(() => !Data.isMonsterSpace, 30f);

            // Section 900: ten monsters at model 101's 100 each, added when leaving.
            Assert.Equal(1000, Data.monsterSpaceScore);
            // The 1000 is added to the score only on leaving monster space.
            Assert.Equal(score + 1000, Data.curScore);
            Assert.InRange(Player.transform.position.y, -1f, 3f);
            // Back on the road at y -1..3, somewhat ahead of the 50 where the player entered.
            Assert.InRange(Player.transform.position.x, 55f, 70f);
            Assert.Equal("40", TestGame.Field(runner.Execute("wait 1"), "mp")); // the bar's least width: MP is 0
        }

        [Fact]
        public void SectionsAreChainedAheadAndRecycledBehind()
        {
            TestGame.Start(TestGame.Level2);
            TestGame.RunTo(300f);
            // At 300 the player has three sections out, in hierarchy order.
            Assert.Equal(new[] { "Section:201", "Section:202", "Section:203" }, SectionNames());

            TestGame.RunTo(530f);
            // By 530 section 201 is gone and 204 has been added at the end.
            Assert.Equal(new[] { "Section:202", "Section:203", "Section:204" }, SectionNames());
            float[] roads = Object.FindObjectsOfType<RoadBase>().Select(r => r.transform.position.x).ToArray();
            // No road lies more than 240 behind the player, so roads behind are recycled.
            Assert.True(roads.Min() >= 530f - 240f, "a road far behind is still out");
            // Some road reaches at least 300 ahead, so roads are spawned ahead in time.
            Assert.True(roads.Max() >= 530f + 300f, "no road spawned ahead");
        }

        static string[] SectionNames()
        {
            // Direct children of the section manager in hierarchy order, with names such as
            // "Section:201".
            return CreateSectionManage.Instance.transform.Cast<Transform>().Select(t => t.name).ToArray();
        }

        [Fact]
        public void RoadTriggerPointPlaysItsClipAndEffect()
        {
            // RoadTrigger road at x 426..466, its point in the middle.
            TestGame.Start(TestGame.Level2);
            TestGame.RunTo(440f);
            ToBattleSpaceTriggerPoint point = Object.FindObjectOfType<ToBattleSpaceTriggerPoint>();
            // At 440 the trigger point in the middle of 426..466, at 446, has not been passed, so
            // its effect is not out.
            Assert.False(Active("ItemEffectsPool", "E_P_danchuang_0029"));

            TestGame.RunTo(448f);

            // Once the player passes 446, the effect appears in ItemEffectsPool.
            Assert.True(Active("ItemEffectsPool", "E_P_danchuang_0029"));
        }

        [Fact]
        public void BulletFliesAndGoesBackToItsPool()
        {
            TestGame.Start(TestGame.Level2);
            BulletManager.Instance.Shoot(new Vector3(10f, 3f, 0f), 20f);
            // The shot must leave exactly one Bullet under CharactersPool.
            Bullet bullet = PoolManager.Pools["CharactersPool"].GetComponentsInChildren<Bullet>().Single();

            EngineLoop.Advance(1f);
            // Starting at x 10 and moving 20 per second, the bullet is near 10 + 20 * 1 = 30 after
            // 1 s.
            Assert.InRange(bullet.transform.position.x, 29f, 31f);

            EngineLoop.Advance(2.1f);
            // After 3.1 s in all the bullet is inactive, back in its pool.
            Assert.False(bullet.gameObject.activeSelf);
        }

        [Fact]
        public void AttackStateExitEndsTheAttack()
        {
            TestGame.Start(TestGame.Level2);
            TestGame.RunTo(20f);
            Attack();
            Assert.True(Player.isAttacking);
            float start = Time.time;

            TestGame.RunUntil(() => !Player.isAttacking, 1f);

            // The attack lasts until its animation state exits, at least 0.3 s.
            Assert.True(Time.time - start >= 0.3f, "the attack ended before its state did");
        }

        [Fact]
        public void PrefabsCollectionReturnsANewInstanceByName()
        {
            TestGame.Start(TestGame.Level2);
            PrefabsCollection collection = Object.FindObjectOfType<PrefabsCollection>();
            // An unassigned slot is logged and passed over.
            collection.itemPrefabs = new Transform[] { null }.Concat(collection.itemPrefabs).ToArray();

            Transform cutter = collection.getItemTransformByName("CutterObs");

            Assert.NotNull(cutter.GetComponent<CutterObs>());
            // The result is a new instance, never the stored prefab itself.
            Assert.DoesNotContain(collection.itemPrefabs, prefab => ReferenceEquals(prefab, cutter));
            Assert.NotNull(collection.getRoadTransformByName("Road40").GetComponent<RoadBase>());
            // An unknown name returns null.
            Assert.Null(collection.getItemTransformByName("NoSuchItem"));
        }
    }
}
