/*
 * Moves the player between the run and a bonus section built under this object. EnterSpace saves
 * the player's track position, sets GameData's monster-space flag, empties MP and the space score,
 * builds the level's monster-space Section as a child, and places the enlarged player at
 * startDelta from this object. ExitSpace adds the space score to the run score, recycles that
 * section, and places the player at the safe reborn point found from the saved position. Each
 * method returns at once if the flag shows it has already run. Both first stop the player's tweens
 * and movement flags.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// The bonus stage, far from the run. Full MP or the bigger prop enters it, the exit prop leaves
/// it; the player comes back at the nearest safe point ahead of where he left.
/// </summary>
public class MonsterSpace : MonoBehaviour
{
    public static MonsterSpace Instance;

    //玩家在怪物空间中的出生点(相对第一段路的起点)
    readonly Vector3 startDelta = new Vector3(3f, 4f, 0f);

    Section spaceSection;
    //进入前在跑道上的位置
    Vector3 runPos;

    void Awake()
    {
        Instance = this;
    }

    public void EnterSpace()
    {
        GameData gameData = GameData.Instance;
        // A second entry while already inside would overwrite runPos with a position inside the
        // space.
        if (gameData.isMonsterSpace)
        {
            return;
        }
        PlayerController player = PlayerController.Instance;
        // Saved before the player is moved; ExitSpace uses it to find where he comes back.
        runPos = player.transform.position;

        gameData.isMonsterSpace = true;
        gameData.curMp = 0;
        // Points earned inside are kept apart here and only added to curScore on exit.
        gameData.monsterSpaceScore = 0;

        // WuJin reads the level 0 row, so endless mode has its own monster-space section.
        int level = PlayerData.Instance.IsWuJinGameMode() ? 0 : PlayerData.Instance.GetSelectedLevel();
        int sectionId = LevelData.Instance.GetMonsterSpaceSectionId(level);
        // The section is built fresh at this object's local origin on each entry and recycled on
        // exit, so startDelta is measured from its start.
        GameObject go = new GameObject("MonsterSpaceSection");
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        spaceSection = go.AddComponent<Section>();
        spaceSection.isMonsterSpace = true;
        spaceSection.InitByID(sectionId.ToString());
        spaceSection.ReSortItem();

        // Movement is stopped before the player is placed, so a running tween or moveDelta cannot
        // carry him off the new position.
        StopPlayerMoveState(player);
        // 第一段路从本节点起点开始
        player.transform.position = transform.position + startDelta;
        player.EnterMonsterSpace();
        player.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        player.PlayBiggerParticle();
        CameraFollow.Instance.AdjustCameraPos();

        GamePlayerUIControllor.Instance.SetMonsterSpaceUI(true);
        GamePlayerUIControllor.Instance.PlayMonsterSpaceStartTips();
    }

    public void ExitSpace()
    {
        GameData gameData = GameData.Instance;
        if (!gameData.isMonsterSpace)
        {
            return;
        }
        gameData.isMonsterSpace = false;
        // Unlike EnterSpace, which zeroes monsterSpaceScore, exit leaves it as it is once it has
        // been added.
        gameData.curScore += gameData.monsterSpaceScore;
        spaceSection.Recycle();
        spaceSection = null;

        PlayerController player = PlayerController.Instance;
        player.ExitMonsterSpace();
        GamePlayerUIControllor.Instance.SetMonsterSpaceUI(false);
        GamePlayerUIControllor.Instance.PlayMonsterScoreParticle();
        GamePlayerUIControllor.Instance.SetPauseButtonEnable(true);

        StopPlayerMoveState(player);
        // Uses the position saved on entry, not where the player is in the space.
        player.transform.position = CreateSectionManage.Instance.GetNearestSafeRebornPointPos(runPos);
        player.isNotAtLand = true;
        CameraFollow.Instance.AdjustCameraPos();
    }

    // Ends the exit prop's arc so the player runs under his own control again.
    void StopPlayerMoveState(PlayerController player)
    {
        player.transform.DOKill();
        player.isGotoTarget = false;
        player.isGotoTargetEnd = true;
        player.isTouchJump = false;
        player.isTouchAttack = false;
        player.moveDelta = Vector3.zero;
        player.animatorManager.SetSpeed(1f);
    }
}
