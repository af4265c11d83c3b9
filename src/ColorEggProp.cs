/*
 * Color egg pickup that hides itself at Init unless the pay version allows it, the exchange
 * activity is enabled and a random roll passes. Picking it up adds one ColorEgg item and shows the
 * notice.
 */
using System;
using UnityEngine;

public class ColorEggProp: PropsBase
{

    public override void Init()
    {
        Debug.Log("ColorEggProp Init");
        base.Init();

        PayVersionItemType payType = PlatformSetting.Instance.PayVersionType;
        //审核版不出彩蛋
        if(payType == PayVersionItemType.ShenHe || payType == PayVersionItemType.GuangDian)
        {
            this.gameObject.SetActive(false);
            return;
        }
        //控制是否可以出彩蛋卡
        if(!ExchangeActivityData.Instance.GetActivityEnable())
        {
            this.gameObject.SetActive(false);
            return;
        }
        //概率控制
        if(UnityEngine.Random.value > ExchangeActivityData.Instance.GetProbability())
        {
            this.gameObject.SetActive(false);
            return;
        }
    }

    public override void GetItem()
    {
        base.GetItem();
        AudioManger.Instance.PlaySound(AudioManger.SoundName.GetCoin);
        PlayerData.Instance.AddItemNum(PlayerData.ItemType.ColorEgg,1);
        DropItemManage.Instance.ShowGetColorEgg();
   
    }

}
