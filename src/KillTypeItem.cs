/*
 * Badge that shows the score for a kill, plus a multiplier for Prefect kills, then hides itself
 * after one second. Recycle only deactivates the object, so the caller can keep it and reuse it.
 */
using UnityEngine;
using DG.Tweening;

public class KillTypeItem : MonoBehaviour
{
    public tk2dSprite sprite;
    public EasyFontTextMesh scoreText;
    public tk2dTextMesh timesText;
    public void Show(KillType killType, int times, float score)
    {
        if (sprite == null)
        {
            sprite = GetComponentInChildren<tk2dSprite>();
        }
        if (scoreText == null)
        {
            scoreText = GetComponent<EasyFontTextMesh>();
        }
        int finalScore = (int)score;
        sprite.color = new Color(1f, 1f, 1f, 1f);
        // Stops tweens on this transform left from a previous Show, so the pop animation restarts
        // cleanly.
        DOTween.Kill(transform, false);
        switch (killType)
        {
            case KillType.Normal:
                scoreText.gameObject.SetActive(true);
                timesText.gameObject.SetActive(false);
                scoreText.text = "+" + finalScore;
                transform.localScale = Vector3.zero;
                transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f);
                break;
            case KillType.Prefect:
                scoreText.gameObject.SetActive(true);
                scoreText.text = "+" + finalScore;

                // The multiplier appears only from 2 up, as in "X3", with a quick grow to 1.2
                // followed by a bouncing settle to 0.8.
                if (times < 2)
                {
                    timesText.gameObject.SetActive(false);
                }
                else
                {
                    timesText.gameObject.SetActive(times == 1 ? false : true);
                    timesText.text = "X" + times;
                    timesText.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.1f).OnComplete(() =>
                    {
                        timesText.transform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.2f).SetEase(Ease.InOutBounce);
                    });
                }
                break;
        }

        // Cancelling first restarts the one-second timer when Show is called again before the
        // timer ran out.
        CancelInvoke("Recycle");
        Invoke("Recycle", 1f);
    }

    public void Recycle()
    {
        CancelInvoke("Recycle");
        gameObject.SetActive(false);
    }
}
