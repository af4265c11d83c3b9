/*
 * Animates one dropped reward icon in two legs. It first eases for 0.5 seconds to the given end
 * position, then moves for 1 second to a fixed UI point: (-185, 207) when the object's name
 * contains "coin" and (-355, 207) otherwise. DropItemManage then recycles it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class DropItem : MonoBehaviour
{
    private Vector3 startPos;   // 起始位置
    private Vector3 endPos;     // 结束位置

    public void Move(Vector3 startPos, Vector3 endPos)
    {
        StopCoroutine("MoveEffect");
        this.startPos = startPos;
        this.endPos = endPos;
        StartCoroutine("MoveEffect");
    }

    private IEnumerator MoveEffect()
    {
        this.transform.localPosition = startPos;

        this.transform.DOLocalMove(endPos, 0.5f).SetEase(Ease.OutQuint);

        yield return new WaitForSeconds(0.5f);

        if (this.transform.name.Contains("coin"))
        {
            endPos = new Vector3(-185f, 207f, 0f);
        }
        else
        {
            endPos = new Vector3(-355f, 207f, 0f);
        }
        this.transform.DOLocalMove(endPos, 1f).SetEase(Ease.OutQuint);

        yield return new WaitForSeconds(1f);

        DropItemManage.Instance.Recycle(this.transform);
    }
}
