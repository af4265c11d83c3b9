/*
 * Drives one shop row for a player skill. Init reads the row's icon, description, cost and item
 * type from PlayerSkillData by index, then sets the owned count and whether the item is marked for
 * use. BuyOnClick checks the player's currency. If there is not enough, it opens a gift package
 * and passes this purchase routine as the callback. Otherwise it deducts the cost and either rolls
 * a random box skill or adds one item, then re-runs Init and sends an analytics event.
 */
using UnityEngine;

public class PlayerSkillItem : MonoBehaviour {
    public GameObject goUseButton;
    public GameObject UseSymbol;

    public tk2dSprite IconImage;

    public EasyFontTextMesh CountText;

    public tk2dSprite CostTypeImage;
    public EasyFontTextMesh CostCountText;

    public EasyFontTextMesh DescText;

    private int index;
    private PlayerData.ItemType costType;
    private int costCount;
    private string itemTypeStr;
    [HideInInspector]
    public PlayerData.ItemType itemType;
    private int itemCount;
    private int randomId;
    [HideInInspector]
    public bool useFlag;

    public void Init(int index)
    {
        this.index = index;
        SetIconImage(PlayerSkillData.Instance.GetIconName(index));
        SetDescText(PlayerSkillData.Instance.GetDesc(index));

        costType = PlayerSkillData.Instance.GetCostType(index);
        SetCostType(PlayerSkillData.Instance.GetTypeName(index));
        SetCostCount(PlayerSkillData.Instance.GetCostCount(index));

        itemTypeStr = PlayerSkillData.Instance.GetItemType(index);
        // RandomBox rows have no owned count, so the icon is full size, the count and use button
        // are hidden, and the item is never marked for use.
        if (itemTypeStr.CompareTo("RandomBox") == 0)
        {
            IconImage.scale = Vector3.one;
            ShowCountText(false);
            goUseButton.SetActive(false);
            useFlag = false;
        }
        else
        {
            IconImage.scale = new Vector3(0.7f, 0.7f, 0.7f);
            // Enum.Parse throws if the string is not a member name of PlayerData.ItemType.
            itemType = (PlayerData.ItemType)System.Enum.Parse(typeof(PlayerData.ItemType), itemTypeStr);
            itemCount = PlayerData.Instance.GetItemNum(itemType);
            SetCountText(itemCount);
            ShowCountText(true);
            // An owned item is marked for use by default.
            if (itemCount > 0)
                useFlag = true;
            else
                useFlag = false;
        }
        SetUseSymbol(useFlag);
    }

    public void SetUseSymbol(bool flag)
    {
        UseSymbol.SetActive(flag);
    }

    public void SetIconImage(string iconName)
    {
        IconImage.SetSprite(iconName);
    }

    public void SetCountText(int count)
    {
        CountText.text = "x" + count;
    }

    public void ShowCountText(bool flag)
    {
        CountText.gameObject.SetActive(flag);
    }

    public void SetDescText(string desc)
    {
        DescText.text = desc;
    }

    public void SetCostType(string typeName)
    {
        CostTypeImage.SetSprite(typeName);
    }

    public void SetCostCount(int costCount)
    {
        // Stored for the currency check in BuyPlayerSkillCall.
        this.costCount = costCount;
        CostCountText.text = costCount.ToString();
    }

    public void BuyOnClick()
    {
        AudioManger.Instance.PlaySound(AudioManger.SoundName.ButtonClick);
        BuyPlayerSkillCall();
    }

    void BuyPlayerSkillCall()
    {
        // When the player cannot afford the cost, only Coin and Jewel costs open a gift package;
        // any other cost type just returns without buying.
        if (PlayerData.Instance.GetItemNum(costType) < costCount)
        {
            if (costType == PlayerData.ItemType.Coin)
            {
                GiftPackageControllor.Instance.Show(PayType.CoinGift, BuyPlayerSkillCall);
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Gift_Coin, "State", "自动弹出");
            }
            else if (costType == PlayerData.ItemType.Jewel)
            {
                GiftPackageControllor.Instance.Show(PayType.JewelGift, BuyPlayerSkillCall);
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Gift_Jewel, "State", "自动弹出");
            }
            return;
        }
        // The cost is deducted before the item or random skill is granted.
        PlayerData.Instance.ReduceItemNum(costType, costCount);

        if (itemTypeStr.CompareTo("RandomBox") == 0)
        {
            // The integer overload of Random.Range excludes its maximum, so the +1 makes the range
            // run from 1 to the row count. With 5 rows, randomId is 1 to 5.
            randomId = Random.Range(1, RandomBoxData.Instance.GetDataRow() + 1);
            PlayerData.Instance.SetRandomBoxSkill(randomId);
            PlayerSkillControllor.Instance.SetDescText(randomId);
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.RandomBox_Buy, "选择关卡", "Level_" + PlayerData.Instance.GetSelectedLevel());
        }
        else
        {
            PlayerData.Instance.AddItemNum(itemType, 1);
            // Re-running Init refreshes the count text. Because the count is now above zero,
            // useFlag is set back to true.
            Init(index);

            // Only these four item types send a purchase event; any other type sends nothing.
            switch (itemType)
            {
                case PlayerData.ItemType.StartFly:
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.StartFly_Buy, "选择关卡", "Level_" + PlayerData.Instance.GetSelectedLevel());
                    break;
                case PlayerData.ItemType.DeadFly:
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.DeadFly_Buy, "选择关卡", "Level_" + PlayerData.Instance.GetSelectedLevel());
                    break;
                case PlayerData.ItemType.RoleRelay:
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.RoleRelay_Buy, "选择关卡", "Level_" + PlayerData.Instance.GetSelectedLevel());
                    break;
                case PlayerData.ItemType.ExtraPower:
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.ExtraPower_Buy, "选择关卡", "Level_" + PlayerData.Instance.GetSelectedLevel());
                    break;
            }
        }
    }

    public void UseOnClick()
    {
        // itemCount comes from the last Init. For a RandomBox row Init does not set it, so the
        // toggle stays blocked while it is zero.
        if (itemCount > 0)
        {
            AudioManger.Instance.PlaySound(AudioManger.SoundName.ButtonClick);
            useFlag = !useFlag;
            SetUseSymbol(useFlag);
        }
    }
}
