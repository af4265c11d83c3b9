/*
 * Start builds the rows and fills the random-box text once. Each row's own useFlag and itemType
 * are read back only when Play is pressed. PlayOnClick then writes the matching start-of-run flags
 * into PlayerData, takes one item per switched-on row, and loads the game scene.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI scene's skill shop: one PlayerSkillItem row per PlayerSkillData row, the random box's
/// skill text, and the Play button that hands the switched-on rows to the next run.
/// </summary>
public class PlayerSkillControllor : MonoBehaviour {

    public static PlayerSkillControllor Instance;

    public PlayerSkillItem rowPrefab;
    public Transform rowParent;
    public float rowSpacing = -100f;
    public EasyFontTextMesh randomBoxDescText;

    [HideInInspector]
    public List<PlayerSkillItem> itemList = new List<PlayerSkillItem>();

    void Awake() {
        Instance = this;
    }

    void Start() {
        CreateItems();
        int randomId = PlayerData.Instance.GetRandomBoxSkill();
        // An id of 0 or below leaves the prefab's description text unchanged.
        if (randomId > 0) {
            SetDescText(randomId);
        }
    }

    void CreateItems() {
        int count = PlayerSkillData.Instance.GetDataRow();
        // Rows run from 1 because PlayerSkillData's indexes are 1..GetDataRow(). Row n sits at y =
        // (n - 1) * rowSpacing, so with -100 the third row is at -200. A count of 0 makes no rows.
        for (int index = 1; index <= count; index++) {
            GameObject row = (GameObject)Instantiate(rowPrefab.gameObject);
            row.name = "PlayerSkillItem" + index;
            row.transform.SetParent(rowParent);
            row.transform.localPosition = new Vector3(0, (index - 1) * rowSpacing, 0);
            row.SetActive(true);
            PlayerSkillItem item = row.GetComponent<PlayerSkillItem>();
            item.Init(index);
            itemList.Add(item);
        }
    }

    public void SetDescText(int randomId) {
        string desc = RandomBoxData.Instance.GetDesc(randomId);
        randomBoxDescText.text = desc;
        Debug.Log("Random box skill: " + desc);
    }

    /// <summary>
    /// Each switched-on row sets its skill for the run and spends one of its item.
    /// </summary>
    public void PlayOnClick() {
        for (int i = 0; i < itemList.Count; i++) {
            PlayerSkillItem item = itemList[i];
            if (!item.useFlag) {
                continue;
            }
            switch (item.itemType) {
                case PlayerData.ItemType.StartFly:
                    PlayerData.Instance.SetStartFlySkill(true);
                    break;
                case PlayerData.ItemType.DeadFly:
                    PlayerData.Instance.SetDeadFlySkill(true);
                    break;
                case PlayerData.ItemType.RoleRelay:
                    PlayerData.Instance.SetRoleRelaySkill(true);
                    break;
                case PlayerData.ItemType.ExtraPower:
                    PlayerData.Instance.SetExtraPowerSkill(true);
                    break;
                // A switched-on row of any other item type gets no skill, and the continue also
                // skips the ReduceItemNum below, so nothing is spent for it.
                default:
                    continue;
            }
            PlayerData.Instance.ReduceItemNum(item.itemType, 1);
            Debug.Log("Skill for the run: " + item.itemType);
        }
        // LoadScene takes no argument, so the target scene must be set before the call.
        GlobalConst.SceneName = SceneType.GameScene;
        LoadingPage.Instance.LoadScene();
    }
}
