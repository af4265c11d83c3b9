// The UI scene, as far as this code holds it: the skill shop with its row prefab, the gift pack
// panel, audio, and the objects kept across scenes.
using System.Collections.Generic;
using UnityEngine;
using static GameSceneExample.Build;

namespace GameSceneExample
{
    public static class UISceneBuilder
    {
        public static void Build()
        {
            KeptObjects.Ensure();
            var roots = new List<GameObject>();

            var uiCamera = Root("UICamera");
            uiCamera.AddComponent<Camera>().orthographicSize = 320f;
            roots.Add(uiCamera);

            var audio = Root("AudioManger");
            audio.AddComponent<AudioManger>();
            roots.Add(audio);

            var ui = Root("UIRoot");
            roots.Add(ui);

            var shop = Child(ui, "PlayerSkill");
            var skills = shop.AddComponent<PlayerSkillControllor>();
            skills.rowParent = Child(shop, "Rows", new Vector3(0f, 150f, 0f)).transform;
            skills.randomBoxDescText = Text(shop, "RandomBoxDesc", "", new Vector3(0f, -250f, 0f));
            Button(shop, "PlayButton", new Vector3(400f, -250f, 0f), "PlayButton");
            skills.rowPrefab = RowPrefab();

            GameSceneBuilder.PayPanel(Child(ui, "GiftPackage").AddComponent<GiftPackageControllor>());

            ActivateAll(roots);
        }

        /// <summary>One skill-shop row (PlayerSkillItem with every field); the shop clones it per data row.</summary>
        static PlayerSkillItem RowPrefab()
        {
            var go = Root("PlayerSkillItem");
            var row = go.AddComponent<PlayerSkillItem>();
            row.IconImage = Sprite(go, "Icon", "", new Vector3(-300f, 0f, 0f));
            row.CountText = Text(go, "Count", "x0", new Vector3(-260f, -20f, 0f));
            row.DescText = Text(go, "Desc", "", new Vector3(-100f, 0f, 0f));
            var buy = Button(go, "BuyButton", new Vector3(150f, 0f, 0f), "BuyButton");
            row.CostTypeImage = Sprite(buy, "CostType");
            row.CostCountText = Text(buy, "CostCount");
            row.goUseButton = Button(go, "UseButton", new Vector3(300f, 0f, 0f), "UseButton");
            row.UseSymbol = Sprite(row.goUseButton, "UseSymbol", "Tick").gameObject;
            return row;
        }
    }
}
