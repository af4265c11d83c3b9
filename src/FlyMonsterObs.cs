/*
 * Flying monster that always starts with its fly animation. When the player is detected outside
 * monster space, it drifts 90 units back along local x over 40 s. Its tweens pause and resume with
 * the game's pause event.
 */
using UnityEngine;
using DG.Tweening;

public class FlyMonsterObs : MonsterObs
{

    void OnEnable()
    {
        // Subscribed only while enabled, so disabled pooled instances receive no pause calls.
        GameData.Instance.IsPauseChangeEvent += PauseEvent;
    }

    void OnDisable()
    {
        GameData.Instance.IsPauseChangeEvent -= PauseEvent;
    }

    public override void StartAnimation()
    {
        monsterAnimator.Fly();
    }

    public override void FindCollider()
    {

        if (!isActive)
        {
            return;
        }

        if (GameData.Instance.isMonsterSpace)
        {
            return;
        }

        transform.DOKill();
        transform.DOBlendableLocalMoveBy(new Vector3(-90f, 0f, 0f), 40f).SetEase(Ease.Linear);
    }


    void PauseEvent(bool isPause)
    {
        if (isPause)
        {
            transform.DOPause();
        }
        else {
            transform.DOPlay();
        }
    }
}
