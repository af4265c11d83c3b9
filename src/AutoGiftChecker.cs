/// <summary>
/// Decides whether an offer would pop up on its own.
/// </summary>
public static class AutoGiftChecker
{
    // How often level select was entered this session.
    public static int iEnterLevelSelectTimes = 0;

    public static bool ForeseeAutoGiftCheck(AutomaticGiftName gift)
    {
        switch (gift)
        {
            case AutomaticGiftName.DoubleCoin:
                // Offered while the player lacks it and the build sells it.
                return PlayerData.Instance.GetForeverDoubleCoin() != 1 && IsPayVersionSelling();
        }
        return false;
    }

    static bool IsPayVersionSelling()
    {
        PayVersionItemType version = PlatformSetting.Instance.PayVersionType;
        return version != PayVersionItemType.ShenHe
            && version != PayVersionItemType.GuangDian
            && version != PayVersionItemType.XiaoMiShenHe
            && version != PayVersionItemType.ChangWan;
    }
}
