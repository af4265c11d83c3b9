using UnityEngine;
using System.Collections;

/// <summary>
/// Pickups. GetItem is the shared pickup: score and coins, then back to the pool.
/// </summary>
public class PropsBase : ItemBase
{
    //拾取得分，乘以(1 + 得分加成)
    public float score;
    //拾取金币，乘以金币倍数
    public int coin;

    const float minAbsorbTime = 0.2f;

    public override void GetItem()
    {
        GameData gameData = GameData.Instance;
        if (score > 0)
        {
            gameData.curScore += score * (1f + gameData.scoreAddtionPercent);
        }
        if (coin > 0)
        {
            gameData.curCoin += Mathf.FloorToInt(coin * gameData.curMulti + 0.5f);
        }
        DespawnSelf();
    }

    /// <summary>
    /// Flies the item to the (moving) target over time, at least 0.2 s, then picks it up.
    /// </summary>
    public void UseAbsorbAnim(Transform target, float time)
    {
        if (isUseAbsorbing || target == null || !gameObject.activeInHierarchy)
        {
            return;
        }
        isUseAbsorbing = true;
        StartCoroutine(IEAbsorb(target, Mathf.Max(time, minAbsorbTime)));
    }

    IEnumerator IEAbsorb(Transform target, float time)
    {
        Vector3 startPos = transform.position;
        float passTime = 0;
        while (passTime < time)
        {
            while (GameData.Instance.IsPause)
            {
                yield return null;
            }
            passTime += Time.deltaTime;
            transform.position = Vector3.Lerp(startPos, target.position, passTime / time);
            yield return null;
        }
        transform.position = target.position;
        GetItem();
    }
}
