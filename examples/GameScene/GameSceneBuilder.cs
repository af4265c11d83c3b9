// The game scene, built in code the way the scene file would hold it: cameras, managers, the
// player with his checks, HUD and screens, the section and background objects, and the pools.
using System.Collections.Generic;
using UnityEngine;
using static GameSceneExample.Build;

namespace GameSceneExample
{
    public static class GameSceneBuilder
    {
        // The UI hangs far below the run, so its button colliders never meet the player.
        static readonly Vector3 UIPosition = new Vector3(0f, -10000f, 0f);

        /// <summary>
        /// Every root comes from Build.Root, so it is created inactive and collected in roots. Only
        /// the final ActivateAll turns the roots on, which means no Awake or OnEnable runs until
        /// every object exists and every inspector field is wired. The order is fixed: the pools
        /// must exist before PrefabsCollection copies the prefab lists, and Screens must fill the
        /// UI before activation.
        /// </summary>
        public static void Build()
        {
            // Runs before any scene object is made, so the kept objects already exist when the new
            // roots wake. They are created active and are not in roots.
            KeptObjects.Ensure();
            var roots = new List<GameObject>();

            var mainCamera = Root("MainCamera");
            // The "MainCamera" tag is what makes Camera.main return this camera.
            mainCamera.tag = "MainCamera";
            mainCamera.AddComponent<Camera>().orthographicSize = 10f;
            mainCamera.AddComponent<CameraFollow>();
            roots.Add(mainCamera);

            var uiCamera = Root("UICamera");
            // A half-height of 320 leaves room for the HUD, whose rows run from y 280 down to y
            // -280.
            uiCamera.AddComponent<Camera>().orthographicSize = 320f;
            roots.Add(uiCamera);

            var controller = Root("GameController");
            controller.AddComponent<GameData>();
            controller.AddComponent<GameAchievementSystem.AchievementCheckManager>();
            controller.AddComponent<GameController>();
            roots.Add(controller);

            var audio = Root("AudioManger");
            audio.AddComponent<AudioManger>();
            roots.Add(audio);

            var ui = Root("UIRoot", UIPosition);
            roots.Add(ui);
            // Must come before the next lines. It clears and refills Prefabs.ItemPrefabs and
            // RoadPrefabs, and it hangs the drop-item pool under the UI camera.
            Prefabs.CreateGamePools(uiCamera.transform);
            var collection = Root("PrefabsCollection");
            var prefabs = collection.AddComponent<PrefabsCollection>();
            // ToArray copies the lists as they stand now. Called before CreateGamePools, it would
            // copy empty (or stale) lists.
            prefabs.itemPrefabs = Prefabs.ItemPrefabs.ToArray();
            prefabs.roadprefabs = Prefabs.RoadPrefabs.ToArray();
            roots.Add(collection);

            // Player returns its own inactive root, with the controller and all three checks
            // already attached.
            roots.Add(Player());

            var wave = Root("ChangeToCheck");
            // The trigger is centred 2 up with size 2x8x4, so it covers x -1..1 and y -2..6 around
            // the object.
            Box(wave, new Vector3(0f, 2f, 0f), new Vector3(2f, 8f, 4f), true);
            var change = wave.AddComponent<ChangeToCheck>();
            // Item groups (ItemGroupData) the wave drops: silver coins, gold coins, score props.
            change.sliverCoinID = 11;
            // Set on the inactive object, so ChangeToCheck has these values by the time it wakes.
            change.goldCoinID = 12;
            change.scoreGroup = 13;
            roots.Add(wave);

            var effect = Root("ItemEffect");
            effect.AddComponent<ItemEffect>();
            roots.Add(effect);

            var sections = Root("CreateSectionManage");
            sections.AddComponent<CreateSectionManage>();
            roots.Add(sections);

            // Placed 500 above the origin. That keeps it apart from the run near y 0 and from the
            // UI at y -10000.
            var space = Root("MonsterSpace", new Vector3(0f, 500f, 0f));
            space.AddComponent<MonsterSpace>();
            roots.Add(space);

            // Background re-parents its root under the main camera but still returns it here.
            // ActivateAll turns it on after the camera, which is earlier in the list.
            roots.Add(Background(mainCamera));

            var environment = Root("EnvironmentControl");
            environment.AddComponent<EnvironmentControl>();
            roots.Add(environment);

            // Fills GameUIManager's fields on the still-inactive UI root, so they are set before
            // its Awake.
            Screens(ui);
            // Activation follows the order of roots: cameras, GameController, AudioManger, UIRoot,
            // PrefabsCollection, Player, then the rest. Each root's Awake and OnEnable run when it
            // is switched on in that order.
            ActivateAll(roots);
        }

        // ---------------------------------------------------------------- player

        /// <summary>The runner: an upright 1x2 controller tagged "Player", tuned so one jump at
        /// 16 units/s is about 15 long and 4.5 high; the magnet, monster and shield checks.</summary>
        static GameObject Player()
        {
            // With the capsule centred 1 up and 2 high, the transform marks the feet. Starting at
            // y 3 puts the feet 3 above the road top at y 0.
            var go = Root("Player", new Vector3(5f, 3f, 0f));
            go.tag = "Player";
            var cc = go.AddComponent<CharacterController>();
            // A centre of 1 with height 2 puts the capsule's bottom exactly at the object's
            // origin; the top is at 2.
            cc.center = new Vector3(0f, 1f, 0f);
            cc.radius = 0.5f;
            cc.height = 2f;
            var player = go.AddComponent<PlayerController>();
            player.character = cc;
            // For comparison, at a constant gravity of 40 a launch speed of 19.5 would rise
            // 19.5²/80 ≈ 4.75 and stay up 2·19.5/40 ≈ 0.98 s. At 16 units/s that is about 15.6
            // long.
            player.jumpValue = 19.5f;
            player.jumpGraityValue = 40;
            player.jumpUpGraityChangeSpeed = 1;
            player.jumpDownGraityChangeSpeed = 30f;
            player.twiceJumpValue = 16f;
            player.multiJumpValue = 15f;
            player.hangDownGraityChangeSpeed = 30f;
            player.rebornSpeed = 10f;

            var magnet = Child(go, "MagnetCheck");
            // The sphere is centred at mid-body (y 1), so it reaches 3 units in every direction
            // from the player's middle.
            var sphere = magnet.AddComponent<SphereCollider>();
            sphere.center = new Vector3(0f, 1f, 0f);
            sphere.radius = 3f;
            sphere.isTrigger = true;
            magnet.AddComponent<MagnetCheck>();

            // Monsters whose hit box enters the far range die as normal kills, the near range as
            // perfect ones; both reach from the player's front edge, up to a bit above his head.
            var check = Child(go, "MonsterCheck");
            var monsterCheck = check.AddComponent<MonsterCheck>();
            // Far range: x 0.5..9.5 in front. The near range below (x 0.5..4.5) lies inside it, so
            // a monster close by is inside both triggers.
            Range(check, "NormalRange", KillType.Normal, 9f, monsterCheck);
            Range(check, "PerfectRange", KillType.Prefect, 4f, monsterCheck);

            // Created inactive, so its trigger reports nothing until something switches it on;
            // player.shieldCheck holds the object for that. Its box, centred (1, 1.5) with size 4,
            // spans x -1..3 and y -0.5..3.5.
            var shield = Child(go, "shieldCheck", Vector3.zero, false);
            Box(shield, new Vector3(1f, 1.5f, 0f), new Vector3(4f, 4f, 4f), true);
            shield.AddComponent<MonsterSpaceShieldCheck>();
            player.shieldCheck = shield;
            return go;
        }

        static void Range(GameObject parent, string name, KillType type, float length, MonsterCheck monsterCheck)
        {
            var go = Child(parent, name);
            // The box starts at x 0.5, the capsule's front edge (radius 0.5), and runs length
            // units ahead. For example, length 9 gives centre 5 and spans 0.5..9.5. Height 4.5
            // centred at 1.25 spans y -1..3.5, which is 1.5 above the head at y 2.
            Box(go, new Vector3(0.5f + length / 2f, 1.25f, 0f), new Vector3(length, 4.5f, 4f), true);
            var range = go.AddComponent<MonsterColliderCheck>();
            range.killTypeCheck = type;
            range.monsterCheck = monsterCheck;
        }

        // ---------------------------------------------------------------- background

        /// <summary>Strips on the main camera that scroll while the player runs.</summary>
        static GameObject Background(GameObject mainCamera)
        {
            var go = Root("Background");
            var control = go.AddComponent<BackgroundControl>();
            // Local z 60 places the strips 60 units in front of the camera, once the root is
            // parented to it.
            var strips = Child(go, "Strips", new Vector3(0f, 0f, 60f));
            // Each tuple is name, tile width and Move speed. Farther layers get wider tiles and
            // slower speeds, from Sky (200, 1) to Trees (40, 10).
            foreach (var (name, width, speed) in new[] { ("Sky", 200f, 1f), ("Hills", 100f, 4f), ("Trees", 40f, 10f) })
            {
                var strip = Child(strips, name);
                var move = strip.AddComponent<Move>();
                move.direction = Move.Direction.Left;
                move.width = width;
                move.speed = speed;
                // Three sprites per strip sit side by side at x 0, width and 2·width. For Trees
                // that is x 0, 40 and 80, covering 120 units.
                for (int i = 0; i < 3; i++) Sprite(strip, name + i, name, new Vector3(i * width, 0f, 0f));
                // BackgroundControl gets every strip's Move through moveList.
                control.moveList.Add(move);
            }
            // worldPositionStays is false, so the root lands at the camera's own position and then
            // moves with it.
            go.transform.SetParent(mainCamera.transform, false);
            return go;
        }

        // ---------------------------------------------------------------- UI

        static void Screens(GameObject ui)
        {
            // GameUIManager and EventLayerController sit on the UI root itself; the screens below
            // are its children.
            var manager = ui.AddComponent<GameUIManager>();
            ui.AddComponent<EventLayerController>();
            manager.gamePlayerUI = Hud(ui);

            // Each hint object is a child of Panel, so turning Panel off hides all three.
            var hint = Child(ui, "HintInGame").AddComponent<HintInGameControllor>();
            hint.panel = Child(hint.gameObject, "Panel");
            hint.goWinHint = Child(hint.panel, "WinHint");
            hint.goRoleRelayHint = Child(hint.panel, "RoleRelayHint");
            hint.goDeadFlyHint = Child(hint.panel, "DeadFlyHint");
            manager.hintInGame = hint;

            // Both controllers derive from PayPanelBase, so one PayPanel call wires the same
            // layout into either.
            PayPanel(Child(ui, "GameTreasure").AddComponent<GameTreasureControllor>());
            PayPanel(Child(ui, "GiftPackage").AddComponent<GiftPackageControllor>());

            var dialog = Child(ui, "DialogBox").AddComponent<DialogBox>();
            dialog.panel = Child(dialog.gameObject, "Panel");
            dialog.dialogText = Text(dialog.panel, "Text");

            var guide = Child(ui, "UIGuide").AddComponent<UIGuideControllor>();
            guide.panel = Child(guide.gameObject, "Panel");
            // The guide hands sit at the same local positions as JumpButton (480, -240) and
            // AttackButton (-480, -240) in the HUD.
            guide.goJumpGuide = Child(guide.panel, "JumpHand", new Vector3(480f, -240f, 0f));
            guide.goAttackGuide = Child(guide.panel, "AttackHand", new Vector3(-480f, -240f, 0f));
            guide.goBubbleTip = Child(guide.panel, "BubbleTip");
            guide.bubbleTipText = Text(guide.goBubbleTip, "Text");
            guide.bubbleTipArrow = Child(guide.goBubbleTip, "Arrow").transform;
        }

        /// <summary>A pay panel: the panel child with its hint texts, buy button and close button.</summary>
        public static void PayPanel(PayPanelBase box)
        {
            // Every field lives under Panel, so hiding Panel hides the whole box.
            box.panel = Child(box.gameObject, "Panel");
            box.hint1Text = Text(box.panel, "Hint1", "", new Vector3(0f, 60f, 0f));
            box.hint1Text.EnableShadow = true;
            box.hint2Text = Text(box.panel, "Hint2", "", new Vector3(0f, 20f, 0f));
            box.hint2Text.EnableOutline = true;
            var buy = Button(box.panel, "BuyButton", new Vector3(0f, -60f, 0f), "BuyButton");
            // Button always gives its object a 100x100x1 BoxCollider. That collider becomes the
            // buy button's tap area, and its "Text" child becomes the label.
            box.buyButtonArea = buy.GetComponent<BoxCollider>();
            box.buyButtonText = Text(buy, "Text");
            // The close button is kept as its tk2dSprite, while the cancel button below is kept as
            // a plain GameObject.
            box.closeButton = Button(box.panel, "CloseButton", new Vector3(200f, 120f, 0f), "CloseBt").GetComponent<tk2dSprite>();
            box.goCancelButton = Button(box.panel, "CancelButton", new Vector3(-120f, -60f, 0f), "CancelBt");
        }

        /// <summary>The HUD (GamePlayerUIControllor with every field). It starts hidden; GameUIManager
        /// shows it once the run's data is set up.</summary>
        static GamePlayerUIControllor Hud(GameObject ui)
        {
            // Starts inactive. Everything below is built under it, so none of it shows while it is
            // off.
            var go = Child(ui, "GamePlayerUI", Vector3.zero, false);
            var hud = go.AddComponent<GamePlayerUIControllor>();

            var top = Child(go, "TopBar", new Vector3(0f, 280f, 0f));
            hud.imageAtemanIcon = Sprite(top, "PlayerIcon", "", new Vector3(-520f, 0f, 0f));
            hud.imageHpProgressBG = Sliced(top, "HpBG", new Vector2(280f, 40f), new Vector3(-460f, 0f, 0f));
            hud.imageHpProgressFront = Sliced(top, "HpFront", new Vector2(360f, 30f), new Vector3(-460f, 0f, 0f));
            // The extra HP bar shows only while there is extra HP (InitHP turns it on).
            hud.imageHpExtraProgressFront = Sliced(top, "HpExtraFront", new Vector2(0f, 30f), new Vector3(-100f, 0f, 0f));
            // Built zero wide and switched off, so no extra HP shows until the bar is turned on
            // and sized.
            hud.imageHpExtraProgressFront.gameObject.SetActive(false);
            hud.MPProgress = Child(top, "MPProgress", new Vector3(-460f, -40f, 0f));
            // MpFront is a child of MPProgress, so hiding MPProgress (see monsterUIControlList)
            // hides it too.
            hud.imageMpProgressFront = Sliced(hud.MPProgress, "MpFront", new Vector2(40f, 20f));
            hud.imageModelBuff1Icon = Sprite(top, "Buff1", "", new Vector3(-520f, -60f, 0f));
            hud.imageModelBuff2Icon = Sprite(top, "Buff2", "", new Vector3(-480f, -60f, 0f));
            hud.textScoreCount = Text(top, "Score", "0", new Vector3(-185f, 0f, 0f));
            hud.textCoinCount = Text(top, "Coin", "0", new Vector3(-355f, 0f, 0f));
            hud.scorePanelParti = Particle(top, "ScorePanelEffect");

            hud.goMissionBoard = Child(go, "MissionBoard", new Vector3(400f, 200f, 0f));
            hud.tranMissionCollection = MissionPanel(hud.goMissionBoard, "Collection", 0f);
            hud.tranMissionKiller = MissionPanel(hud.goMissionBoard, "Killer", -40f);
            hud.tranMissionScore = MissionPanel(hud.goMissionBoard, "Score", -80f);
            hud.tranMissionDistance = MissionPanel(hud.goMissionBoard, "Distance", -120f);
            // Three of the four mission lines get a "Complete" sprite; the Distance line gets
            // none.
            hud.tranCompleteCollection = Sprite(hud.tranMissionCollection.gameObject, "Complete", "Complete").transform;
            hud.tranCompleteKill = Sprite(hud.tranMissionKiller.gameObject, "Complete", "Complete").transform;
            hud.tranCompleteScore = Sprite(hud.tranMissionScore.gameObject, "Complete", "Complete").transform;

            hud.goDailyMission = Child(go, "DailyMission", new Vector3(400f, 200f, 0f));
            hud.tranGrayLetters = Child(hud.goDailyMission, "GrayLetters").transform;
            // Each entry names both a coloured sprite and a gray sprite ("Letter_" and "Gray_"
            // plus the entry).
            string[] letters = { "Mei", "Shi", "Da", "Mao", "Xian" };
            for (int i = 0; i < letters.Length; i++)
            {
                // The letters are spaced 40 apart, at x 0, 40, 80, 120 and 160. GrayLetters sits
                // at local zero, so each gray letter overlaps its coloured one.
                Sprite(hud.goDailyMission, "Letter_" + letters[i], "Letter_" + letters[i], new Vector3(i * 40f, 0f, 0f));
                Sprite(hud.tranGrayLetters.gameObject, "Gray_" + letters[i], "Gray_" + letters[i], new Vector3(i * 40f, 0f, 0f));
            }

            // Every Button carries a 100x100 collider. Attack sits bottom left, Jump bottom right,
            // Pause top right.
            hud.goAttackButton = Button(go, "AttackButton", new Vector3(-480f, -240f, 0f), "AttackButton");
            hud.goJumpButton = Button(go, "JumpButton", new Vector3(480f, -240f, 0f), "JumpButton");
            hud.goPuaseButton = Button(go, "PauseButton", new Vector3(520f, 280f, 0f), "PauseButton");
            hud.goUseMagnetBtn = Button(go, "MagnetButton", new Vector3(360f, -240f, 0f), "MagnetButton");
            hud.goMagnetCount = Child(hud.goUseMagnetBtn, "Count");
            hud.textMagnetCount = Text(hud.goMagnetCount, "Text", "x0");
            hud.goMagnetCost = Child(hud.goUseMagnetBtn, "Cost");
            // The cost label is built but not kept in any field.
            Text(hud.goMagnetCost, "Text", "10");
            hud.tiledSpriteMangetMask = Child(hud.goUseMagnetBtn, "Mask").AddComponent<tk2dTiledSprite>();
            // The mask starts 90 wide and 0 high.
            hud.tiledSpriteMangetMask.dimensions = new Vector2(90f, 0f);
            hud.goUseShieldBtn = Button(go, "ShieldButton", new Vector3(240f, -240f, 0f), "ShieldButton");
            hud.textShiledCount = Text(hud.goUseShieldBtn, "Count", "x0");
            hud.sheildParticle = Particle(hud.goUseShieldBtn, "Effect");
            hud.goYizeGiftButton = Button(go, "GiftButton", new Vector3(520f, 180f, 0f), "GiftButton");

            // Inactive until used. Its two bars are 1136 wide, at y 280 (top) and y -280 (bottom).
            hud.goGetInjuredEffect = Child(go, "InjuredEffect", Vector3.zero, false);
            hud.imageGetInjuredEffectTop = Sliced(hud.goGetInjuredEffect, "Top", new Vector2(1136f, 80f), new Vector3(0f, 280f, 0f));
            hud.imageGetInjuredEffectBottom = Sliced(hud.goGetInjuredEffect, "Bottom", new Vector2(1136f, 80f), new Vector3(0f, -280f, 0f));

            // Created inactive, like the injured effect.
            hud.monsterScore = Child(go, "MonsterScore", Vector3.zero, false);
            hud.monsterScoreText = Text(hud.monsterScore, "Text", "0");
            hud.monsterSpaceLabel = Sprite(hud.monsterScore, "Label", "MonsterSpace").transform;
            hud.monsterScorePanelParti = Particle(hud.monsterScore, "PanelEffect");
            hud.monsterScoreAddParti = Particle(hud.monsterScore, "AddEffect");

            // Hidden in the monster space: the missions, the letters and the energy bar.
            hud.monsterUIControlList = new List<GameObject> { hud.goMissionBoard, hud.goDailyMission, hud.MPProgress };
            return hud;
        }

        /// <summary>A mission line: "Desc", "Icon" and "Count" children.</summary>
        static Transform MissionPanel(GameObject board, string name, float y)
        {
            // Each line sits at its own y offset: Collection 0, Killer -40, Score -80, Distance
            // -120. Only the Transform is returned; Desc, Icon and Count are reachable only by
            // name.
            var panel = Child(board, name, new Vector3(0f, y, 0f));
            Text(panel, "Desc");
            Sprite(panel, "Icon");
            Text(panel, "Count", "", new Vector3(80f, 0f, 0f));
            return panel.transform;
        }
    }

    /// <summary>The objects kept across scenes (LoadingPage, PublicSceneObject): made once, by
    /// whichever scene loads first.</summary>
    static class KeptObjects
    {
        /// <summary>
        /// Creates each kept object only if none exists yet, so rebuilding does not duplicate them.
        /// FindObjectOfType only finds active objects, so this check depends on the kept ones being
        /// active.
        /// </summary>
        public static void Ensure()
        {
            if (Object.FindObjectOfType<LoadingPage>() == null)
                new GameObject("LoadingPage").AddComponent<LoadingPage>();
            if (Object.FindObjectOfType<PublicSceneObject>() == null)
                new GameObject("PublicSceneObject").AddComponent<PublicSceneObject>();
        }
    }
}
