/*
 * Shows text on a label that bounces in from x = -600 to the origin, waits 0.8 seconds, and
 * bounces out to x = 600. It then hides itself and is returned for recycling.
 */
using UnityEngine;
using DG.Tweening;

public class ShowLabel : MonoBehaviour
{
    public EasyFontTextMesh coutText;

    public void Show(string text)
    {
        coutText = GetComponent<EasyFontTextMesh>();
        gameObject.SetActive(true);
        coutText.text = text;
        transform.position = new Vector3(-600, 0, 0);
        
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOMove(Vector3.zero, 0.4f).SetEase(Ease.OutBounce));
        seq.Append(transform.DOMove(new Vector3(600, 0, 0), 0.4f).SetEase(Ease.InBounce).SetDelay(0.8f));
        seq.OnComplete(Recycle);
    }

    void Recycle()
    {
        gameObject.SetActive(false);
        DropItemManage.Instance.Recycle(transform);
    }
}
