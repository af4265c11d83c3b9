using UnityEngine;
using System.Collections;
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
        GameData gameData = MonoSingletonBase<GameData>.Instance;
        if (gameData.isMonsterSpace)
        {
            return;
        }
        PlayerController player = PlayerController.Instance;
        runPos = player.transform.position;

        gameData.isMonsterSpace = true;
        gameData.curMp = 0;
        gameData.monsterSpcaceScore = 0;

        int level = SingletonBase<PlayerData>.Instance.IsWuJinGameMode() ? 0 : SingletonBase<PlayerData>.Instance.GetSelectedLevel();
        int sectionId = LevelData.Instance.GetMonsterSpaceSectionId(level);
        GameObject go = new GameObject("MonsterSpaceSection");
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        spaceSection = go.AddComponent<Section>();
        spaceSection.isMonsterSpace = true;
        spaceSection.InitByID(sectionId.ToString());
        spaceSection.ReSortItem();

        StopPlayerMoveState(player);
        // The first road comes out on the section's next step; until then its start is taken
        // as this transform's position.
        player.transform.position = transform.position + startDelta;
        player.EnterMonsterSpace();
        player.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        player.PlayBiggerParticle();
        CameraFollow.instace.AdjustCameraPos();
        StopCoroutine("IEPlacePlayerOnStart");
        StartCoroutine("IEPlacePlayerOnStart");

        GamePlayerUIControllor.Instance.SetMonsterSpaceUI(true);
        GamePlayerUIControllor.Instance.PlayerMonsterSpaceStartTips();
    }

    // Puts the player above the first road once it is out, if it does not start where assumed.
    IEnumerator IEPlacePlayerOnStart()
    {
        Section section = spaceSection;
        float waitTime = 0;
        while (section != null && section.startPosition == null && waitTime < 1f)
        {
            waitTime += Time.deltaTime;
            yield return null;
        }
        if (section == null || section != spaceSection || section.startPosition == null)
        {
            yield break;
        }
        Vector3 startPos = section.startPosition.position + startDelta;
        Transform player = PlayerController.Instance.transform;
        if (Mathf.Abs(player.position.x - startPos.x) > 1f || player.position.y < startPos.y - startDelta.y)
        {
            player.position = startPos;
            PlayerController.Instance.moveDelta.y = 0;
        }
    }

    public void ExitSpace()
    {
        GameData gameData = MonoSingletonBase<GameData>.Instance;
        if (!gameData.isMonsterSpace)
        {
            return;
        }
        gameData.isMonsterSpace = false;
        gameData.curScore += gameData.monsterSpcaceScore;
        StopCoroutine("IEPlacePlayerOnStart");
        if (spaceSection != null)
        {
            spaceSection.Recycle();
            spaceSection = null;
        }

        PlayerController player = PlayerController.Instance;
        player.ExitMonsterSpace();
        GamePlayerUIControllor.Instance.SetMonsterSpaceUI(false);
        GamePlayerUIControllor.Instance.PlayerMonsterScorePartilce();
        GamePlayerUIControllor.Instance.SetPauseButtonEnable(true);

        StopPlayerMoveState(player);
        player.transform.position = CreateSectionManage.Instance.GetNearestSafeRebornPointPos(runPos);
        player.isNotAtLand = true;
        CameraFollow.instace.AdjustCameraPos();
    }

    // Ends an arc, path, sling, strop or hang so the player runs under his own control again.
    void StopPlayerMoveState(PlayerController player)
    {
        if (player.isHanging)
        {
            player.HangExit();
            player.isHanging = false;
        }
        player.isBounce = false;
        player.isBounceDownToRoad = true;
        player.animatorManager.IsBounce = false;
        player.animatorManager.IsClimb = false;
        if (player.isStrop)
        {
            player.StopStrop();
        }
        if (player.isGoingPath)
        {
            player.StopGoPath();
        }
        if (player.isSling)
        {
            player.LeaveSling();
        }
        if (!player.isEndSling)
        {
            player.StopSling();
        }
        player.transform.DOKill();
        player.isGotoTarget = false;
        player.isGotoTargetEnd = true;
        player.isTouchJump = false;
        player.isTouchAttack = false;
        player.moveDelta = Vector3.zero;
        player.animatorManager.SetSpeed(1f);
    }
}
