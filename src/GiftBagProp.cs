/*
 * A pickup that hides itself in WuJin mode, under four pay-version types, or when neither gift
 * state is set for the selected level. When collected, it pauses the game and opens the treasure
 * panel; the panel's callback resumes play and makes the player fly.
 */
using UnityEngine;

public class GiftBagProp : PropsBase
{
    public override void Init()
    {
        // CompareTo returns 0 only when the mode string exactly equals the WuJin name.
        if (PlayerData.Instance.GetGameMode().CompareTo(PlayerData.GameMode.WuJin.ToString()) == 0)
        {
            Hide();
            return;
        }

        if (PlatformSetting.Instance.PayVersionType == PayVersionItemType.ShenHe
            || PlatformSetting.Instance.PayVersionType == PayVersionItemType.GuangDian
            || PlatformSetting.Instance.PayVersionType == PayVersionItemType.XiaoMiShenHe
            || PlatformSetting.Instance.PayVersionType == PayVersionItemType.ChangWan)
        {
            Hide();
            return;
        }

        // The bag stays visible if either gift state is true; it is hidden only when both are
        // false.
        if ((!LevelData.Instance.GetYizeGiftState(PlayerData.Instance.GetSelectedLevel()))
            && !LevelData.Instance.GetFreeYizeGiftState(PlayerData.Instance.GetSelectedLevel()))
        {
            Hide();
            return;
        }
    }

    public override void GetItem()
    {
        base.GetItem();
        GameController.Instance.PauseGame();
        if (LevelData.Instance.GetFreeYizeGiftState(PlayerData.Instance.GetSelectedLevel()))
        {
            // The free state takes precedence, so the free gift type is shown even when the paid
            // state is also true.
            GameTreasureControllor.Instance.Show(PayType.FreeYizeGift, CallBack);
        }
        else
        {
            GameTreasureControllor.Instance.Show(PayType.YizeGift, CallBack);
        }
    }

    void CallBack()
    {
        GameController.Instance.ResumeGame();
        PlayerController.Instance.Fly(5);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
