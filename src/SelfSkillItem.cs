using UnityEngine;
using DG.Tweening;

/// <summary>
/// Scales a skill tip up in 0.2 seconds and back to zero after a 1 second delay. Recycle then kills
/// its tweens, returns it to the pool and hides the tips.
/// </summary>
public class SelfSkillItem : MonoBehaviour 
{
    public void Show()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(new Vector3(1, 1, 1), 0.2f);
        transform.DOScale(Vector3.zero, 0.3f).SetDelay(1f).OnComplete(Recycle);
    }

    public void Recycle()
    {
        DG.Tweening.DOTween.Kill(transform);
        DropItemManage.Instance.Recycle(transform);
        DropItemManage.Instance.HideSkillTips();
    }
}
