// The game scene's pools and their prefabs, made in code. Prefabs are inactive objects kept
// outside the scene; SpawnPool clones them. Names come from the plan and, where a list lives in
// the data (models, particles, reward icons), from the data tables.
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using static GameSceneExample.Build;

namespace GameSceneExample
{
    /// <summary>
    /// Holds the prefab registry that GameSceneBuilder reads. Every prefab is made through Prefab,
    /// so it is inactive and registered with its pool.
    /// </summary>
    static class Prefabs
    {
        // Item layouts place props at y 1.5 and monsters at y 1 above the road (top at y 0).
        static readonly Vector3 PropBox = new Vector3(1.2f, 1.2f, 2f);

        /// <summary>
        /// Item and Road append to these lists in call order, and CreateGamePools clears them
        /// first. PrefabsCollection gets them as arrays in exactly that order.
        /// </summary>
        public static readonly List<Transform> ItemPrefabs = new List<Transform>();
        public static readonly List<Transform> RoadPrefabs = new List<Transform>();

        /// <summary>
        /// The object is inactive (Build.Root), so the prefab's own scripts never wake; only its
        /// pool clones are used.
        /// </summary>
        static GameObject Prefab(SpawnPool pool, string name)
        {
            var go = Root(name);
            pool.AddPrefab(go.transform);
            return go;
        }

        /// <summary>Creates every pool of the game scene with its prefabs.</summary>
        public static void CreateGamePools(Transform uiParent)
        {
            // Without clearing, a second build would list every item and road twice.
            ItemPrefabs.Clear();
            RoadPrefabs.Clear();
            CreateCharactersPool();
            CreateItemsPool();
            CreateRoadPool();
            // The per-model names come from ParticleData and are added after the fixed list,
            // skipping names already present.
            CreateParticlePool("ParticlePool", ParticleNames());
            CreateParticlePool("ItemEffectsPool", new[] {
                "C_Bian_JB", "C_Bian_YB", "C_Bian_JiFen", "NPC_Bian_JB", "NPC_Bian_YB",
                "Role_BaoDian", "NPC_Death", "JiFen_FX", "E_P_danchuang_0029" });
            // This is the only pool handed a parent: the UI camera's transform.
            CreateDropItemPool(uiParent);
        }

        // ---------------------------------------------------------------- characters

        static void CreateCharactersPool()
        {
            SpawnPool pool = PoolManager.Pools.Create("CharactersPool");
            var models = new DataTable("ModelData");
            // Rows are read as 1..RowCount; an empty table makes no models.
            for (int type = 1; type <= models.RowCount; type++)
                MakeModel(pool, ModelData.Instance.GetPrefabName(type));

            // The bullet goes in the same pool as the models.
            var bullet = Prefab(pool, "Bullet");
            bullet.AddComponent<Bullet>();
            Sprite(bullet, "Sprite", "bullet");
        }

        /// <summary>A model: Animator with the states AnimatorManager's triggers enter, the callback
        /// behaviour, AnimatorManager, the skin "renwu" and one more part (weapon).</summary>
        static void MakeModel(SpawnPool pool, string name)
        {
            var go = Prefab(pool, name);
            // Each tuple is state, length and follow-on state. Build.Animator also adds the
            // trigger state+"Trigger" for each one, for example "Attack1Trigger" for Attack1 (0.4,
            // then Run). States with length 0 name no follow-on.
            var anim = Animator(go,
                ("Idle", 0f, null),
                ("Run", 0f, null),
                ("OpenScene", 1f, "Run"),
                ("Jump", 0f, null),
                ("JumpTwice", 0.4f, "Jump"),
                ("Drop", 0f, null),
                ("Behit", 0.3f, "Run"),
                ("Fly", 0f, null),
                ("BounceJump", 0.4f, "Drop"),
                ("SpringForward", 1f, "Drop"),
                ("SpringSide", 1f, "Drop"),
                ("SpringVeryShort", 1f, "Drop"),
                ("RebornUp", 0f, null),
                ("RebornDown", 0f, null),
                ("Attack1", 0.4f, "Run"),
                ("Attack2", 0.4f, "Run"),
                ("Attack3", 0.4f, "Run"),
                ("Show1", 0f, null),
                ("Show2", 0f, null));
            // AnimatorStateCallBack is added after all states exist.
            anim.AddBehaviour(new AnimatorStateCallBack());
            go.AddComponent<AnimatorManager>();
            // The model's parts are separate children: "renwu" holds the SkinnedMeshRenderer, and
            // "weapon" is left empty.
            Child(go, "renwu").AddComponent<SkinnedMeshRenderer>();
            Child(go, "weapon");
        }

        // ---------------------------------------------------------------- items

        static void CreateItemsPool()
        {
            SpawnPool pool = PoolManager.Pools.Create("ItemsPool");

            // Coin values rise with size (1, 3, 10); the score props below do the same (10, 50,
            // 200).
            Coin(pool, "SmallCoinProp", CoinProp.CoinPropType.SmallCoin, 1);
            Coin(pool, "MiddleCoinProp", CoinProp.CoinPropType.MiddleCoin, 3);
            Coin(pool, "LargeCoinProp", CoinProp.CoinPropType.LargeCoin, 10);
            Score(pool, "SmallMoonScoreProp", ScoreProp.ScorePropType.smallMoon, 10);
            Score(pool, "MiddleLoveScoreProp", ScoreProp.ScorePropType.middleLove, 50);
            Score(pool, "LargeStarScoreProp", ScoreProp.ScorePropType.LargeStar, 200);
            // Each call appends to ItemPrefabs, so the order of these calls is the order of
            // PrefabsCollection.itemPrefabs.
            Prop<BloodProp>(pool, "BloodProp");
            Prop<ShieldProp>(pool, "ShieldProp");
            Prop<MagnetProp>(pool, "MagnetProp");
            Prop<FlyProp>(pool, "FlyProp");
            // All four prefabs share the ChangeProp script and differ only in changeType.
            Change(pool, "ChangeToSliverProp", ChangeToCheck.ChangeType.ToSliver);
            Change(pool, "ChangeToCoinProp", ChangeToCheck.ChangeType.ToCoin);
            Change(pool, "ChangeToLoveProp", ChangeToCheck.ChangeType.ToLove);
            Change(pool, "ChangeToScoreProp", ChangeToCheck.ChangeType.ToScoreGroup);
            Prop<BiggerProp>(pool, "BiggerProp");
            Prop<LetterProp>(pool, "LetterProp");
            Prop<ColorEggProp>(pool, "ColorEggProp");
            Prop<MissionTipsProp>(pool, "MissionTipsProp");
            Prop<NewPlayerGuideProp>(pool, "NewPlayerGuideProp");
            Prop<WinStopRunProp>(pool, "WinStopRunProp");
            Prop<WinProp>(pool, "WinProp");
            Prop<GiftBagProp>(pool, "GiftBagProp");
            Prop<BigShipProp>(pool, "BigShipProp");
            Auto(pool, "AutoJumpProp", AutoControlPlayerProp.ControlType.Jump);
            Auto(pool, "AutoAttackProp", AutoControlPlayerProp.ControlType.Attack);
            Auto(pool, "CannotControlProp", AutoControlPlayerProp.ControlType.CannotControl);

            // The first prop sets a multiplier and a position offset, both flagged as relative to
            // the originals. The second, CameraRecoverProp, only sets the recover flags and a 1 s
            // recoverTime.
            var cam = Prop<CameraControlProp>(pool, "CameraControlProp");
            cam.cameraFollowSpeedMulti = new Vector3(1f, 2f, 1f);
            cam.isBaseOnOriginalFollowSpeed = true;
            cam.cameraPosDelta = new Vector3(4f, 2f, -8f);
            cam.isBaseOnOriginalCameraPos = true;
            var camBack = Prop<CameraControlProp>(pool, "CameraRecoverProp");
            camBack.recoverCameraFollowSpeed = true;
            camBack.recoverCameraPos = true;
            camBack.recoverTime = 1f;

            // Spring: lands 25 ahead (at its own height); the arc (curve 8) tops out about 7 up.
            var spring = Prop<SpringProp>(pool, "SpringProp");
            // The target is a child, so it moves with the spring: 25 ahead in local x, at the same
            // height.
            spring.targetPosition = Child(spring.gameObject, "Target", new Vector3(25f, 0f, 0f)).transform;
            spring.curveValue = 8f;
            spring.useTime = 1f;
            Child(spring.gameObject, "Model").AddComponent<Animation>();
            Particle(spring.gameObject, "Effect");

            // An effect, not a pickup: no "Item" trigger.
            var enter = Item(pool, "GameSpaceEnterProp");
            enter.AddComponent<GameSpaceEnterProp>();
            Particle(enter, "Effect").duration = 2f;

            var exit = Prop<MonsterSpaceExitProp>(pool, "MonsterSpaceExitProp");
            // The hole sits 8 ahead and 5 up from the exit; holeTran gives the script its
            // position.
            var hole = Child(exit.gameObject, "Hole", new Vector3(8f, 5f, 0f));
            hole.AddComponent<ParticleSystem>();
            exit.holeTran = hole.transform;

            foreach (string letter in new[] { "Letter_Mei", "Letter_Shi", "Letter_Da", "Letter_Mao", "Letter_Xian" })
                Item(pool, letter).AddComponent<tk2dSprite>().spriteName = letter;

            // The obstacles and monsters come last in ItemPrefabs.
            Obstacles(pool);
        }

        static GameObject Item(SpawnPool pool, string name)
        {
            // Registering with the pool and listing in ItemPrefabs always happen together here.
            var go = Prefab(pool, name);
            ItemPrefabs.Add(go.transform);
            return go;
        }

        /// <summary>A pickup: script on the root, its "Item" trigger a child.</summary>
        static T Prop<T>(SpawnPool pool, string name) where T : PropsBase
        {
            // The tagged trigger child has size PropBox, and the sprite's name is the prefab's
            // name.
            var go = Item(pool, name);
            T prop = go.AddComponent<T>();
            TriggerChild(go, "Collider", "Item", Vector3.zero, PropBox);
            Sprite(go, "Sprite", name);
            return prop;
        }

        static void Coin(SpawnPool pool, string name, CoinProp.CoinPropType type, int coin)
        {
            // Coin sets only the type and value; everything else comes from Prop.
            var p = Prop<CoinProp>(pool, name);
            p.coinPropType = type;
            p.coin = coin;
        }

        static void Score(SpawnPool pool, string name, ScoreProp.ScorePropType type, float score)
        {
            var p = Prop<ScoreProp>(pool, name);
            p.scorePropType = type;
            p.score = score;
        }

        static void Change(SpawnPool pool, string name, ChangeToCheck.ChangeType type)
        {
            Prop<ChangeProp>(pool, name).changeType = type;
        }

        static void Auto(SpawnPool pool, string name, AutoControlPlayerProp.ControlType type)
        {
            Prop<AutoControlPlayerProp>(pool, name).controlType = type;
        }

        /// <summary>An obstacle: script on the root, the "Item" trigger, an "ItemOutside" trigger
        /// ahead (the player meets it first: FindCollider) and an "ItemPrefect" trigger just in
        /// front (AttackCollider).</summary>
        static T Obstacle<T>(SpawnPool pool, string name, string itemName, Vector3 itemPos, Vector3 itemSize, int hurt, int addMp) where T : ObstacleBase
        {
            // Both extra triggers are 8 high, centred 1 up (y -3..5), and end in front of the
            // obstacle. "Outside" spans x -12..-1, and "Prefect" spans x -5.5..-1.5. A player
            // coming from negative x enters "Outside" first and "Prefect" within it.
            var go = Item(pool, name);
            T obs = go.AddComponent<T>();
            obs.hurt = hurt;
            obs.addMp = addMp;
            TriggerChild(go, itemName, "Item", itemPos, itemSize);
            TriggerChild(go, "Outside", "ItemOutside", new Vector3(-6.5f, 1f, 0f), new Vector3(11f, 8f, 4f));
            TriggerChild(go, "Prefect", "ItemPrefect", new Vector3(-3.5f, 1f, 0f), new Vector3(4f, 8f, 4f));
            return obs;
        }

        static void Obstacles(SpawnPool pool)
        {
            // The cutter hurts for 20 and gives no MP.
            var cutter = Obstacle<CutterObs>(pool, "CutterObs", "Collider", Vector3.zero, new Vector3(1.5f, 1.5f, 2f), 20, 0);
            cutter.cutterTran = Child(cutter.gameObject, "Cutter").transform;
            cutter.parti = Particle(cutter.gameObject, "Trail");

            // Thrown by the AiLei monster from 3 above it; its blade flies at head height.
            var fly = Item(pool, "FlyCutter");
            // Built without Obstacle, so it has no "ItemOutside" or "ItemPrefect" triggers and
            // addMp is never set. Its trigger and blade both sit 2 below the root. Thrown from y 4
            // (a monster at y 1 plus 3), the blade would be at y 2, the top of the player's
            // capsule.
            var flyCutter = fly.AddComponent<FlyCutterObs>();
            flyCutter.hurt = 15;
            TriggerChild(fly, "Collider", "Item", new Vector3(0f, -2f, 0f), PropBox);
            flyCutter.cutterTran = Child(fly, "Cutter", new Vector3(0f, -2f, 0f)).transform;
            flyCutter.parti = Particle(fly, "Trail");

            // The hit box is centred 0.25 up and 2.5 high, so it spans y -1..1.5.
            var ship = Obstacle<AirShipObs>(pool, "AirShipObs", "Collider", new Vector3(0f, 0.25f, 0f), new Vector3(3f, 2.5f, 2f), 30, 10);
            // The Animator is on the root. "Fall" lasts 1 and then goes to Idle, and
            // spilyAnimationState names that state.
            Animator(ship.gameObject, ("Idle", 0f, null), ("Fall", 1f, "Idle"));
            ship.spilyAnimationState = "Fall";
            ship.IsInitPlayAnimation = false;
            Child(ship.gameObject, "Model").AddComponent<Animation>();

            // The arguments after the type are hits to kill, hurt and MP. ToughMonster needs 3
            // hits; it is the same script and type as Baertan with higher numbers.
            Monster<MonsterObs>(pool, "BaertanMonster", MonsterType.BarertanMonster, 1, 20, 10);
            Monster<FlyMonsterObs>(pool, "BatMonster", MonsterType.FlyMonster, 1, 15, 10);
            var ailei = Monster<AiLeiMonsterObs>(pool, "AiLeiMonster", MonsterType.AleiwangMonster, 1, 25, 15);
            ailei.cutterCount = 4;
            ailei.flyCutterHurt = 15;
            // It sees the player coming (its own trigger, tag "Player") and throws its volley.
            Box(ailei.gameObject, new Vector3(-22f, 1.5f, 0f), new Vector3(36f, 6f, 6f), true);
            Monster<StayMonsterObs>(pool, "BulaikeMonster", MonsterType.BulaikewangMonster, 2, 30, 20);
            Monster<MonsterObs>(pool, "ToughMonster", MonsterType.BarertanMonster, 3, 40, 25);
        }

        static T Monster<T>(SpawnPool pool, string name, MonsterType type, int hits, int hurt, int addMp) where T : MonsterObs
        {
            // The hit box is the child named "BoxCollider" (MonsterObs.BeAttack finds it by name).
            T m = Obstacle<T>(pool, name, "BoxCollider", new Vector3(0f, 0.75f, 0f), new Vector3(1.5f, 2.5f, 2f), hurt, addMp);
            m.monsterType = type;
            m.beKillByAttackTimes = hits;
            var model = Child(m.gameObject, "Model");
            // This Animator sits on the Model child, where MonsterAnimator is added too, not on
            // the monster's root.
            Animator(model, ("Idle", 0f, null), ("Run", 0f, null), ("Fly", 0f, null),
                ("LittleAction", 0.5f, "Idle"), ("Attack", 0.5f, "Idle"), ("BeAttack", 0.3f, "Idle"), ("Dead", 0f, null));
            m.monsterAnimator = model.AddComponent<MonsterAnimator>();
            m.monsterBody = Child(m.gameObject, "Body", new Vector3(0f, 1f, 0f)).transform;
            m.findEffect = Particle(m.gameObject, "FindEffect");
            // FightEffect starts inactive; the other two effects start active.
            m.fightEffect = Particle(m.gameObject, "FightEffect", false);
            m.attackParticle = Particle(m.gameObject, "AttackEffect");
            return m;
        }

        // ---------------------------------------------------------------- roads

        static void CreateRoadPool()
        {
            // The roads are appended to RoadPrefabs in this order: Road40, Road20, RoadWall,
            // RoadTrigger.
            SpawnPool pool = PoolManager.Pools.Create("RoadPool");
            Road(pool, "Road40", 40f);
            Road(pool, "Road20", 20f);
            var wall = Road(pool, "RoadWall", 20f);
            // The wall is solid (not a trigger) and sits halfway along the 20-long road. Its 1x4x6
            // box centred 2 up spans y 0..4, standing on the road top.
            Box(Child(wall, "Wall", new Vector3(10f, 0f, 0f)), new Vector3(0f, 2f, 0f), new Vector3(1f, 4f, 6f), false);
            var trigger = Road(pool, "RoadTrigger", 40f);
            // The point sits halfway along the 40-long road. Its box, centred at 1.5, spans y
            // -0.5..3.5 and is tagged "RoadTriggerPoint".
            var point = TriggerChild(trigger, "TriggerPoint", "RoadTriggerPoint", new Vector3(20f, 1.5f, 0f), new Vector3(1f, 4f, 6f));
            point.AddComponent<ToBattleSpaceTriggerPoint>();
            point.AddComponent<Animation>();
        }

        /// <summary>Local x 0..length, top at y 0, a solid box below; the points and triggers
        /// Section and CreateSectionManage read; a dead line far below, as long as the road, so
        /// neighbouring roads' dead lines meet without overlapping.</summary>
        static GameObject Road(SpawnPool pool, string name, float length)
        {
            var go = Prefab(pool, name);
            RoadPrefabs.Add(go.transform);
            // Centred at (length/2, -1) with size (length, 2), the box spans x 0..length and y
            // -2..0. For Road40 that is centre 20, x 0..40.
            Box(go, new Vector3(length / 2f, -1f, 0f), new Vector3(length, 2f, 6f), false);
            var road = go.AddComponent<StaticRoad>();
            road.startPointTransform = Child(go, "StartPoint").transform;
            road.endPointTransform = Child(go, "EndPoint", new Vector3(length, 0f, 0f)).transform;
            // Both end triggers are 4 wide and centred on the road's ends, so each reaches 2 past
            // its end.
            Box(Child(go, "EnterCollider"), Vector3.zero, new Vector3(4f, 50f, 50f), true);
            Box(Child(go, "LeaveCollider", new Vector3(length, 0f, 0f)), Vector3.zero, new Vector3(4f, 50f, 50f), true);
            road.roadSafeRebornPointList.Add(Child(go, "SafePoint", new Vector3(length / 2f, 2f, 0f)).transform);
            road.flyDownPointList.Add(Child(go, "FlyDownPoint", new Vector3(length / 2f, 6f, 0f)).transform);
            // Centred at length/2 with width length, the dead line spans x 0..length at y -15. A
            // road whose start sits on the previous road's end continues it with no gap or
            // overlap.
            TriggerChild(go, "DeadLine", "RoadDeadLine", new Vector3(length / 2f, -15f, 0f), new Vector3(length, 2f, 10f));
            return go;
        }

        // ---------------------------------------------------------------- particles

        /// <summary>Every effect PlayerController.InitParticle spawns, plus ParticleData's per-model ones.</summary>
        static List<string> ParticleNames()
        {
            // The fixed names come first, and the per-type names follow without repeats.
            var names = new List<string> {
                "LuoDi", "C_JB", "C_JF", "JiaSu_Pao", "JiaSu_Zhuan", "XiFu", "C_D_JB", "C_YB", "C_D_JF",
                "Tiao_02", "HuiChen_FX", "JiaSu_Chan", "HuiFu_TiLi", "NPC_BaoDian", "Role_Death_FX",
                "SuDu_BJ_FX", "BianShen_C", "FeiXing_FX" };
            var table = new DataTable("ParticleData");
            for (int type = 1; type <= table.RowCount; type++)
            {
                ParticleData p = ParticleData.Instance;
                // Four names are read per model type; Contains skips any name already present.
                foreach (string n in new[] { p.GetAttack1(type), p.GetAttack2(type), p.GetAttack3(type), p.GetShield(type) })
                    if (!names.Contains(n)) names.Add(n);
            }
            return names;
        }

        static void CreateParticlePool(string poolName, IEnumerable<string> names)
        {
            SpawnPool pool = PoolManager.Pools.Create(poolName);
            // Each name becomes an inactive prefab with just a ParticleSystem.
            foreach (string n in names) Prefab(pool, n).AddComponent<ParticleSystem>();
        }

        // ---------------------------------------------------------------- drops and tips (UI)

        static void CreateDropItemPool(Transform uiParent)
        {
            SpawnPool pool = PoolManager.Pools.Create("DropItemPool");
            // worldPositionStays is false, so the pool object takes the UI camera's position as
            // its own origin.
            pool.transform.SetParent(uiParent, false);

            var rewards = new DataTable("RewardData");
            // Each reward row gives one prefab, named and textured by its icon name.
            for (int id = 1; id <= rewards.RowCount; id++)
            {
                string icon = RewardData.Instance.GetIconName(id);
                var go = Prefab(pool, icon);
                go.AddComponent<DropItem>();
                go.AddComponent<tk2dSprite>().spriteName = icon;
            }

            foreach (string n in new[] { "great", "perfect" })
            {
                var go = Prefab(pool, n);
                // The sprite, score text and times text are fields of KillTypeItem. The times
                // label is a tk2dTextMesh rather than an EasyFontTextMesh.
                var k = go.AddComponent<KillTypeItem>();
                k.sprite = Sprite(go, "Sprite", n);
                k.scoreText = Text(go, "Score");
                k.timesText = Child(go, "Times").AddComponent<tk2dTextMesh>();
            }

            foreach (string n in new[] { "SelfSkillMagnet", "SelfSkillShield", "SelfSkillAllKill", "SelfSkillAddHP", "SelfSkillGetScore" })
            {
                var go = Prefab(pool, n);
                go.AddComponent<SelfSkillItem>();
                go.AddComponent<tk2dSprite>().spriteName = n;
            }

            foreach (string n in new[] { "CleverText", "CoolText", "GoodText", "MiaoText", "ShuaiText", "BangText" })
            {
                var go = Prefab(pool, n);
                go.AddComponent<MissionTextItem>();
                go.AddComponent<tk2dSprite>().spriteName = n;
            }

            // ShowLabel's text component sits on the same object as the ShowLabel script.
            var label = Prefab(pool, "ShowLabel");
            label.AddComponent<EasyFontTextMesh>();
            label.AddComponent<ShowLabel>();
        }
    }
}
