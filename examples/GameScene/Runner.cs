// Drives the engine stand-in for the typed commands: the loop, the taps the buttons receive, and
// one status line of what the HUD shows. It decides no game rule; the game's code does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameSceneExample
{
    /// <summary>
    /// Keeps the Quit flag that Program checks after each command, and the shown map, so that
    /// status lines report only pool objects that appeared or changed text since the previous line.
    /// Everything else is read fresh from the scene singletons on every call.
    /// </summary>
    public class Runner
    {
        /// <summary>
        /// Execute returns this text for an unknown verb or a bad wait argument, with no frame
        /// stepped.
        /// </summary>
        public const string Usage =
            "commands: wait S | jump | attack | pause | magnet | shield | gift | back | resume | reborn | restart | buy | close | " +
            "(UI scene) buy N | use N | play | quit";

        /// <summary>Longest wait for a scene to come up after a load.</summary>
        const float LoadTimeout = 10f;

        /// <summary>
        /// Only the quit or exit verb sets this. Program breaks out of its read loop after printing
        /// the "bye" that Execute returns.
        /// </summary>
        public bool Quit { get; private set; }

        /// <summary>Uses the given PlayerPrefs file, registers both scenes, and starts the game scene
        /// the way the game does; steps until the run has started.</summary>
        public string Start(string prefsPath)
        {
            // The prefs path is set before the reset and before any scene is built, so every
            // PlayerPrefs read during the first load already uses this file.
            PlayerPrefs.FilePath = prefsPath;
            EngineLoop.Reset();
            // Scenes are registered under the SceneType enum names. IsUIScene compares the active
            // scene's name with the same string, so these names and that check must stay in step.
            SceneManager.RegisterScene(SceneType.GameScene.ToString(), GameSceneBuilder.Build);
            SceneManager.RegisterScene(SceneType.UIScene.ToString(), UISceneBuilder.Build);
            GlobalConst.SceneName = SceneType.GameScene;
            // Loading goes through the game's own LoadingPage, driven by GlobalConst.SceneName set
            // just above, rather than through SceneManager directly.
            LoadingPage.Instance.LoadScene();
            StepUntilLoaded();
            return Status();
        }

        /// <summary>Runs one command and returns the status line after it.</summary>
        public string Execute(string command)
        {
            // A null separator array makes Split break on any whitespace and drop empty entries. "
            // wait   2.5 " gives the verb "wait" and the argument "2.5", and any words after the
            // second are ignored.
            string[] parts = (command ?? "").Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return Status();
            string verb = parts[0].ToLowerInvariant();
            string arg = parts.Length > 1 ? parts[1] : null;
            string note = null;
            // The scene is sampled once, before the command runs. A command that switches scenes
            // (restart, play) is still judged by the scene it was typed in.
            bool ui = IsUIScene;

            switch (verb)
            {
                case "quit":
                case "exit":
                    Quit = true;
                    return "bye";
                case "wait":
                    float seconds;
                    // Invariant culture means "0.5" parses whatever the machine's locale is. A
                    // missing, unparsable or negative value returns Usage and advances no time.
                    if (arg == null || !float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
                        return Usage;
                    EngineLoop.Advance(seconds);
                    break;
                case "jump":
                case "attack":
                    // Setting a note and breaking, instead of returning, still yields a full
                    // status line with the reason appended.
                    if (ui) { note = "no " + verb + " button in the UI scene"; break; }
                    // While the tutorial guide is up, jump and attack both go to GuideOnClick. The
                    // HUD button is never tapped in that case.
                    if (UIGuideControllor.Instance != null && UIGuideControllor.Instance.IsShowing())
                    {
                        UIGuideControllor.Instance.GuideOnClick();
                        note = "tapped the guide";
                        EngineLoop.Step();
                        break;
                    }
                    // When Hud is null, the ?. passes a null button, so Tap answers "no such
                    // button" and the lambda, which would dereference Hud, never runs.
                    note = verb == "jump"
                        ? Tap(Hud?.goJumpButton, () => Hud.JumpButtonOnDown())
                        : Tap(Hud?.goAttackButton, () => Hud.AttackButtonOnDown());
                    break;
                case "pause":
                    note = ui ? "no HUD in the UI scene" : Tap(Hud?.goPuaseButton, () => Hud.PuaseButtonOnClick());
                    break;
                case "magnet":
                    note = ui ? "no HUD in the UI scene" : Tap(Hud?.goUseMagnetBtn, () => Hud.UseMagnetBtnOnClick());
                    break;
                case "shield":
                    note = ui ? "no HUD in the UI scene" : Tap(Hud?.goUseShieldBtn, () => Hud.UseShieldBtnOnClick());
                    break;
                case "gift":
                    note = ui ? "no HUD in the UI scene" : Tap(Hud?.goYizeGiftButton, () => Hud.YizeGiftButtonOnClick());
                    break;
                case "back":
                    // Escape is pressed and one frame stepped. Whatever listens for the key
                    // decides the effect; this code names no screen.
                    Input.PressKey(KeyCode.Escape);
                    EngineLoop.Step();
                    break;
                case "resume":
                    // Resume is accepted from either the pause screen or the protect-shield
                    // screen. ScreenCall hides whichever of them is open before ResumeGame runs.
                    note = ScreenCall(new[] { UISceneModuleType.GamePause, UISceneModuleType.ProtectShield }, () => GameController.Instance.ResumeGame());
                    break;
                case "reborn":
                    note = ScreenCall(new[] { UISceneModuleType.GameReborn }, () => GameController.Instance.Reborn());
                    break;
                case "restart":
                    // Restart passes hide: false, so the open screen is left as is and RestartGame
                    // is called with it still showing.
                    note = ScreenCall(new[] { UISceneModuleType.GamePause, UISceneModuleType.GameReborn, UISceneModuleType.GameEndingScore },
                        () => GameController.Instance.RestartGame(), hide: false);
                    // A null note means RestartGame actually ran. Only then does the loop step
                    // until the reloaded scene reports ready.
                    if (note == null) StepUntilLoaded();
                    break;
                case "buy":
                case "close":
                    // In the UI scene, "buy 3" buys shop row 3. A bare "buy", and "buy" in the
                    // game scene, go to whichever pay panel is showing, as "close" always does.
                    if (ui && verb == "buy" && arg != null) { note = RowTap(arg, true); break; }
                    note = PayPanelTap(verb == "buy");
                    break;
                case "use":
                    note = ui ? RowTap(arg, false) : "no skill shop in the game scene";
                    break;
                case "play":
                    // Play is refused in the game scene and while the shop singleton is missing.
                    // Otherwise PlayOnClick runs and frames are stepped until the next scene is
                    // up.
                    if (!ui || PlayerSkillControllor.Instance == null) { note = "play is on the UI scene's skill shop"; break; }
                    PlayerSkillControllor.Instance.PlayOnClick();
                    StepUntilLoaded();
                    break;
                default:
                    return Usage;
            }
            return Status(note);
        }

        // ---------------------------------------------------------------- taps

        static bool IsUIScene { get { return SceneManager.GetActiveScene().name == SceneType.UIScene.ToString(); } }

        static GamePlayerUIControllor Hud
        {
            get
            {
                var hud = GamePlayerUIControllor.Instance;
                // An object that only compares equal to null under an overloaded == is turned into
                // a real null reference here, so that the ?. lookups in Execute see it as missing.
                return hud == null ? null : hud;
            }
        }

        /// <summary>A button receives the tap only when it is shown, its collider is on and the
        /// event layer lets taps through; then one frame runs.</summary>
        static string Tap(GameObject button, Action onTap)
        {
            // The checks run in order and the first failure becomes the note. A null return means
            // the tap happened and one frame ran.
            if (button == null) return "no such button";
            if (!button.activeInHierarchy) return button.name + " is hidden";
            var box = button.GetComponent<BoxCollider>();
            // A button with no BoxCollider at all is not blocked here. Only one whose collider
            // exists but is disabled is refused.
            if (box != null && !box.enabled) return button.name + " is disabled";
            if (EventLayerController.Instance != null && EventLayerController.Instance.GetEventLayer() == EventLayer.Nothing)
                return "taps are blocked (event layer Nothing)";
            if (PayPanelShowing() != null) return "the pay panel is in front (buy or close it)";
            // The HUD buttons accept taps only while GamePlayerUI is the open module. With, say,
            // GamePause open, the note reads "the GamePause screen is in front".
            if (GameUIManager.Instance != null && GameUIManager.Instance.GetOpenModule() != UISceneModuleType.GamePlayerUI)
                return "the " + GameUIManager.Instance.GetOpenModule() + " screen is in front";
            onTap();
            EngineLoop.Step();
            return null;
        }

        /// <summary>The GameController calls that the pause, revive and score screens make (those
        /// screens are not here); only while such a screen is the open module.</summary>
        static string ScreenCall(UISceneModuleType[] screens, Action call, bool hide = true)
        {
            // The open module is read once. Because the screens array is not object[], Join prints
            // the enum names, so a miss reads, for example, "no GamePause/ProtectShield screen
            // open".
            if (IsUIScene || GameUIManager.Instance == null) return "not in the game scene";
            UISceneModuleType open = GameUIManager.Instance.GetOpenModule();
            if (Array.IndexOf(screens, open) < 0) return "no " + string.Join("/", screens) + " screen open";
            if (hide) GameUIManager.Instance.HideModule(open);
            call();
            EngineLoop.Step();
            return null;
        }

        /// <summary>
        /// Buy or close goes to the panel PayPanelShowing finds. The treasure panel wins over the
        /// gift pack if both are showing.
        /// </summary>
        static string PayPanelTap(bool buy)
        {
            PayPanelBase panel = PayPanelShowing();
            if (panel == null) return "no pay panel open";
            if (buy) panel.BuyOnClick(); else panel.CloseOnClick();
            EngineLoop.Step();
            return null;
        }

        static PayPanelBase PayPanelShowing()
        {
            if (GameTreasureControllor.Instance != null && GameTreasureControllor.Instance.IsShowing()) return GameTreasureControllor.Instance;
            if (GiftPackageControllor.Instance != null && GiftPackageControllor.Instance.IsShowing()) return GiftPackageControllor.Instance;
            return null;
        }

        static string RowTap(string arg, bool buy)
        {
            var shop = PlayerSkillControllor.Instance;
            int n;
            if (shop == null) return "no skill shop";
            // Rows are numbered from 1. With four rows, "buy 0", "buy 5" and "buy x" all return
            // "rows are 1..4". The shop null check comes first, so Count is never read on a
            // missing shop.
            if (arg == null || !int.TryParse(arg, out n) || n < 1 || n > shop.itemList.Count)
                return "rows are 1.." + shop.itemList.Count;
            // A showing pay panel blocks row taps in the same way it blocks HUD taps.
            if (PayPanelShowing() != null) return "the pay panel is in front (buy or close it)";
            PlayerSkillItem row = shop.itemList[n - 1];
            if (buy) row.BuyOnClick();
            else if (!row.goUseButton.activeInHierarchy) return "row " + n + " has no use button";
            else row.UseOnClick();
            EngineLoop.Step();
            return null;
        }

        /// <summary>Steps until the loaded scene is up: the run has started, or the UI scene shows.</summary>
        static void StepUntilLoaded()
        {
            // The loop counts simulated seconds, not steps, so it stops after about LoadTimeout /
            // FrameTime frames. On timeout it returns silently and the status line shows "loading"
            // or the state reached.
            for (float t = 0; t < LoadTimeout; t += EngineLoop.FrameTime)
            {
                EngineLoop.Step();
                // The UI scene counts as loaded only once the shop has built at least one row, so
                // that the status line and RowTap have rows to index.
                if (IsUIScene && PlayerSkillControllor.Instance != null && PlayerSkillControllor.Instance.itemList.Count > 0) return;
                // The game scene is ready when the player has begun running, which is the same
                // condition Start waits for.
                if (!IsUIScene && PlayerController.Instance != null && PlayerController.Instance.isStartRun) return;
            }
        }

        // ---------------------------------------------------------------- status

        public string Status(string note = null)
        {
            var sb = new StringBuilder();
            // The status readers dereference many scene fields. A half-built scene that throws
            // costs only its own part of the line, which ends with the exception type, for example
            // " (status: NullReferenceException)".
            try
            {
                if (IsUIScene) UIStatus(sb); else GameStatus(sb);
            }
            catch (Exception e)
            {
                sb.Append(" (status: " + e.GetType().Name + ")");
            }
            if (note != null) sb.Append(" | ").Append(note);
            // Whatever Debug.TakeLog returns is added after the note, with repeats folded by
            // Collapse.
            List<string> log = Debug.TakeLog();
            if (log.Count > 0) sb.Append(" | log: ").Append(string.Join("; ", Collapse(log)));
            return sb.ToString();
        }

        void GameStatus(StringBuilder sb)
        {
            var hud = Hud;
            var player = PlayerController.Instance;
            var manager = GameUIManager.Instance;
            // The open module leads the line; with no GameUIManager yet it prints "[GameScene -]".
            sb.Append("[GameScene ").Append(manager != null ? manager.GetOpenModule().ToString() : "-").Append(']');
            if (hud == null || player == null) { sb.Append(" loading"); return; }
            var data = GameData.Instance;
            // Distance is cast to int, which truncates toward zero: 12.9 shows as 12.
            sb.Append(" dist=").Append((int)data.distance);
            sb.Append(" score=").Append(hud.textScoreCount.text).Append(" coin=").Append(hud.textCoinCount.text);
            sb.Append(" hp=").Append(Width(hud.imageHpProgressFront));
            // The extra HP bar is appended with a plus only while visible; a 200-wide bar with a
            // 40-wide extra prints "hp=200+40".
            if (hud.imageHpExtraProgressFront.gameObject.activeInHierarchy) sb.Append("+").Append(Width(hud.imageHpExtraProgressFront));
            sb.Append(" mp=").Append(hud.MPProgress.activeInHierarchy ? Width(hud.imageMpProgressFront) : "-");
            sb.Append(" shield=").Append(hud.textShiledCount.text).Append(" magnet=").Append(hud.textMagnetCount.text);
            sb.Append(" jewel=").Append(PlayerData.Instance.GetItemNum(PlayerData.ItemType.Jewel));
            if (hud.goMissionBoard.activeInHierarchy) sb.Append(" stars=").Append(data.StarCount).Append(' ').Append(Missions(hud));
            if (hud.goDailyMission.activeInHierarchy) sb.Append(" letters=").Append(Letters(hud));
            if (hud.monsterScore.activeInHierarchy) sb.Append(" space=").Append(hud.monsterScoreText.text);
            // Only visible buff icons count, and the "SkillIcon_" prefix is stripped from their
            // sprite names.
            var buffs = new[] { hud.imageModelBuff1Icon, hud.imageModelBuff2Icon }.Where(b => b.gameObject.activeInHierarchy).Select(b => b.spriteName.Replace("SkillIcon_", "")).ToList();
            if (buffs.Count > 0) sb.Append(" skills=").Append(string.Join(",", buffs));
            Vector3 p = player.transform.position;
            sb.Append(" pos=(").Append(F(p.x)).Append(',').Append(F(p.y)).Append(',').Append(F(p.z)).Append(')');
            sb.Append(" state=").Append(State(player, data));
            var camera = CameraFollow.Instance;
            if (camera != null)
            {
                // The camera is printed as an offset from the player, not as a world position, so
                // a steady follow shows the same numbers from frame to frame.
                Vector3 c = camera.transform.position - p;
                sb.Append(" cam=(").Append(F(c.x)).Append(',').Append(F(c.y)).Append(',').Append(F(c.z)).Append(')');
            }
            var background = BackgroundControl.Instance;
            if (background != null && background.moveList.Count > 0)
                sb.Append(" bg=").Append(background.moveList[background.moveList.Count - 1].speed.ToString("0.#", CultureInfo.InvariantCulture));
            var buttons = new[] { hud.goJumpButton, hud.goAttackButton, hud.goUseMagnetBtn, hud.goUseShieldBtn, hud.goYizeGiftButton };
            // The buttons list appears only when at least one of the five is hidden or has its
            // collider off. If all five are unusable it reads "buttons=none".
            if (buttons.Any(b => !b.activeInHierarchy || !b.GetComponent<BoxCollider>().enabled))
            {
                var usable = buttons.Where(b => b.activeInHierarchy && b.GetComponent<BoxCollider>().enabled).Select(b => b.name.Replace("Button", "")).ToList();
                sb.Append(" buttons=").Append(usable.Count > 0 ? string.Join(",", usable) : "none");
            }
            if (UIGuideControllor.Instance != null && UIGuideControllor.Instance.IsShowing()) sb.Append(" guide=\"" + UIGuideControllor.Instance.bubbleTipText.text + "\"");
            if (GameTreasureControllor.Instance != null && GameTreasureControllor.Instance.IsShowing()) sb.Append(" panel=treasure(" + GameTreasureControllor.Instance.buyButtonText.text + ")");
            if (GiftPackageControllor.Instance != null && GiftPackageControllor.Instance.IsShowing()) sb.Append(" panel=giftpack(" + GiftPackageControllor.Instance.buyButtonText.text + ")");
            // Effects are reported only in the frame status after they appear. The same instance
            // is not printed again until its text changes or it is hidden and shown again.
            string fx = NewlyShown("ItemEffectsPool", t => t.name);
            if (fx.Length > 0) sb.Append(" fx=").Append(fx);
            if (UnityEngine.Object.FindObjectOfType<GameSpaceEnterProp>() != null) sb.Append(" effect=GameSpaceEnter");
            string pop = NewlyShown("DropItemPool", PopText);
            if (pop.Length > 0) sb.Append(" pop=").Append(pop);
        }

        /// <summary>
        /// Maps each pool child Transform to the text last printed for it. It lives as long as the
        /// Runner, so "newly shown" means new since the previous status line.
        /// </summary>
        readonly Dictionary<Transform, string> shown = new Dictionary<Transform, string>();

        /// <summary>The pool's instances that came out (or changed text) since the last status line:
        /// effects in the scene, pop-ups and drops on the HUD.</summary>
        string NewlyShown(string poolName, Func<Transform, string> describe)
        {
            PathologicalGames.SpawnPool pool;
            // Entries whose Transform now compares equal to null are dropped first, before they
            // can pile up across calls.
            foreach (Transform gone in shown.Keys.Where(t => t == null).ToList()) shown.Remove(gone);
            if (!PathologicalGames.PoolManager.Pools.TryGetValue(poolName, out pool) || pool == null) return "";
            var names = new List<string>();
            foreach (Transform t in pool.transform)
            {
                // An inactive child is forgotten, so if the pool reuses it later it is reported
                // again as new.
                if (!t.gameObject.activeInHierarchy) { shown.Remove(t); continue; }
                string text = describe(t), before;
                if (!shown.TryGetValue(t, out before) || before != text) names.Add(text);
                shown[t] = text;
            }
            // Equal texts are grouped with a count: "Coin,Coin,Star" becomes "Coinx2,Star".
            // GroupBy keeps the order of first appearance.
            return string.Join(",", names.GroupBy(n => n).Select(g => g.Count() > 1 ? g.Key + "x" + g.Count() : g.Key));
        }

        static string PopText(Transform t)
        {
            var label = t.GetComponent<ShowLabel>();
            // A ShowLabel pop-up is described by the text of its EasyFontTextMesh, which this code
            // expects to sit on the same object.
            if (label != null) return "label " + t.GetComponent<EasyFontTextMesh>().text;
            var kill = t.GetComponent<KillTypeItem>();
            if (kill == null) return t.name;
            string text = t.name + " " + kill.scoreText.text;
            // The multiplier text is added only while its object is active itself, so a kill
            // pop-up reads, for example, "<name> <score>" or "<name> <score> <times>".
            return kill.timesText.gameObject.activeSelf ? text + " " + kill.timesText.text : text;
        }

        static string State(PlayerController player, GameData data)
        {
            var s = new List<string>();
            // "won" and "dead" or "paused" come first. Dead takes priority over paused, so a dead
            // player never shows "paused".
            if (data.IsWin) s.Add("won");
            if (player.isDead) s.Add("dead");
            else if (data.IsPause) s.Add("paused");
            // Exactly one movement word is chosen, by this priority order. A player mid-jump who
            // is also stopped reads "stopped", not "jumping".
            if (player.isReborningGoToRoad) s.Add("carried back");
            else if (player.isFly || player.isFlyFixPos) s.Add(player.isFlyFixPos ? "flying down" : "flying");
            else if (player.isGotoTarget) s.Add("spring");
            else if (player.isStopRun) s.Add("stopped");
            else if (player.curJumpCount > 0) s.Add("jumping x" + player.curJumpCount);
            else if (!player.character.isGrounded) s.Add("falling");
            else if (player.isStay) s.Add("blocked");
            else if (player.isStartRun) s.Add("running");
            else s.Add("waiting");
            // The flags after the movement word can stack, for example
            // "running,attacking,shielded,magnet".
            if (player.isAttacking) s.Add("attacking");
            if (player.isShield || player.isOnceShield) s.Add("shielded");
            if (player.isMagnet) s.Add("magnet");
            if (data.isMonsterSpace) s.Add("monster space");
            if (!data.IsPlayerCanControl) s.Add("no control");
            return string.Join(",", s);
        }

        static string Missions(GamePlayerUIControllor hud)
        {
            var parts = new List<string>();
            foreach (Transform panel in new[] { hud.tranMissionCollection, hud.tranMissionKiller, hud.tranMissionScore })
            {
                if (!panel.gameObject.activeInHierarchy) continue;
                // Each visible mission panel is expected to have Desc, Count and Complete
                // children. Find returns null for a missing one, and the resulting exception ends
                // up in the status catch.
                string desc = panel.Find("Desc").GetComponent<EasyFontTextMesh>().text;
                string count = panel.Find("Count").GetComponent<EasyFontTextMesh>().text;
                bool done = panel.Find("Complete").gameObject.activeSelf;
                parts.Add(desc + " " + count + (done ? " done" : ""));
            }
            return "[" + string.Join(", ", parts) + "]";
        }

        /// <summary>One digit per daily letter: 1 once collected (its gray letter hidden).</summary>
        static string Letters(GamePlayerUIControllor hud)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < hud.tranGrayLetters.childCount; i++)
                sb.Append(hud.tranGrayLetters.GetChild(i).gameObject.activeSelf ? '0' : '1');
            return sb.ToString();
        }

        static string F(float v)
        {
            // Values within 0.05 of zero print as "0.0", so a coordinate of -0.03 does not show as
            // "-0.0".
            return (Math.Abs(v) < 0.05f ? 0f : v).ToString("0.0", CultureInfo.InvariantCulture);
        }

        static string Width(tk2dSlicedSprite s)
        {
            // Math.Round on a double rounds halves to even, so 122.5 prints "122" and 123.5 prints
            // "124".
            return Math.Round(s.dimensions.x).ToString(CultureInfo.InvariantCulture);
        }

        static void UIStatus(StringBuilder sb)
        {
            // UI status always shows coins and jewels from PlayerData, even before the shop
            // exists.
            sb.Append("[UIScene ").Append(GlobalConst.ShowModuleType).Append(']');
            sb.Append(" coin=").Append(PlayerData.Instance.GetItemNum(PlayerData.ItemType.Coin));
            sb.Append(" jewel=").Append(PlayerData.Instance.GetItemNum(PlayerData.ItemType.Jewel));
            var shop = PlayerSkillControllor.Instance;
            if (shop == null) { sb.Append(" loading"); return; }
            for (int i = 0; i < shop.itemList.Count; i++)
            {
                PlayerSkillItem row = shop.itemList[i];
                // Each row prints as " | <n> <icon>" with "Skill_" removed, then the count if
                // visible, then the cost and cost type with "Icon_" removed.
                sb.Append(" | ").Append(i + 1).Append(' ').Append(row.IconImage.spriteName.Replace("Skill_", ""));
                if (row.CountText.gameObject.activeInHierarchy) sb.Append(' ').Append(row.CountText.text);
                sb.Append(' ').Append(row.CostCountText.text).Append(' ').Append(row.CostTypeImage.spriteName.Replace("Icon_", ""));
                // The on or off mark is printed only for rows whose use button is visible,
                // matching RowTap, which refuses "use" on the other rows.
                if (row.goUseButton.activeInHierarchy) sb.Append(row.UseSymbol.activeSelf ? " [on]" : " [off]");
            }
            if (shop.randomBoxDescText != null && shop.randomBoxDescText.text.Length > 0) sb.Append(" | box: ").Append(shop.randomBoxDescText.text);
            if (GiftPackageControllor.Instance != null && GiftPackageControllor.Instance.IsShowing())
                sb.Append(" | panel=giftpack(" + GiftPackageControllor.Instance.buyButtonText.text + ")");
        }

        /// <summary>Repeated lines once with a count; exceptions shortened to their first lines.</summary>
        static IEnumerable<string> Collapse(List<string> log)
        {
            string last = null;
            int count = 0;
            foreach (string raw in log)
            {
                string line = raw;
                // An exception entry is shortened to its first two lines, trimmed and joined with
                // a space. Only then is it compared with the previous line, so repeated exceptions
                // with the same head fold together.
                if (line.StartsWith("Exception:"))
                {
                    string[] lines = line.Split('\n');
                    line = lines[0].Trim() + (lines.Length > 1 ? " " + lines[1].Trim() : "");
                }
                // Only adjacent duplicates merge: ["a","a","b","a"] yields "a (x2)", "b", "a".
                if (line == last) { count++; continue; }
                if (last != null) yield return count > 1 ? last + " (x" + count + ")" : last;
                last = line;
                count = 1;
            }
            // The final run is emitted after the loop, so a log of a single line still yields that
            // line.
            if (last != null) yield return count > 1 ? last + " (x" + count + ")" : last;
        }
    }
}
