/*
 * On pickup, every coin adds to coinCount. Then, by size, a small coin adds to sliverCount and a
 * middle coin to middleCoinCount, and each plays its own particle and sound. A large coin has its
 * own particle but no extra counter.
 */
using UnityEngine;

public class CoinProp : PropsBase 
{
    public enum CoinPropType
    {
        SmallCoin,
        MiddleCoin,
        LargeCoin
    }
    public CoinPropType coinPropType;

    
    public override void Init()
    {
        base.Init();
    }

    public override void GetItem()
    {
        // Counted before base.GetItem, and for every coin type.
        GameData.Instance.coinCount++;
        base.GetItem();
        if (coinPropType == CoinPropType.SmallCoin)
        {
            GameData.Instance.sliverCount ++;
            PlayerController.Instance.PlayGetSilverParticle();
            AudioManger.Instance.PlaySound(AudioManger.SoundName.Get);
        }
        else if (coinPropType == CoinPropType.MiddleCoin)
        {
            GameData.Instance.middleCoinCount ++;
            PlayerController.Instance.PlayGetGoldParticle();
            AudioManger.Instance.PlaySound(AudioManger.SoundName.GetCoin);
        }
        else if (coinPropType == CoinPropType.LargeCoin)
        {
            PlayerController.Instance.PlayGetBigGoldParticle();
            AudioManger.Instance.PlaySound(AudioManger.SoundName.GetCoin);
        }

    }
}
