/*
 * Pops a mission tip to full size in 0.2 seconds, then after one second shrinks it away and
 * recycles it.
 */
using UnityEngine;
using DG.Tweening;

public class MissionTextItem : MonoBehaviour
{
    public void Show()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f);
        transform.DOScale(Vector3.zero, 0.3f).SetDelay(1f).OnComplete(Recycle);
    }

    private void Recycle()
    {
        DropItemManage.Instance.Recycle(transform);
    }
}
