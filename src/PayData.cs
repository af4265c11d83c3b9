/// <summary>
/// Price and button label of each offer, by PayType.
/// </summary>
public class PayData : SingletonBase<PayData>
{
    private readonly DataTable table = new DataTable("PayData");

    public float GetCost(PayType payType)
    {
        return table.GetFloat((int)payType, "Cost");
    }

    // "￥" in the label is replaced by the price.
    public string GetPayBtName(PayType payType)
    {
        return table.GetString((int)payType, "PayBtName");
    }

    // What the offer gives: "ItemType=count" parts separated by ';'.
    public string GetItems(PayType payType)
    {
        return table.GetString((int)payType, "Items");
    }
}
