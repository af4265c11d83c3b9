using UnityEngine;

/// <summary>
/// How each pay dialog looks, by PayType. Row 0 holds the settings shared by every dialog.
/// Colours are "r,g,b,a", scale and click area "x,y,z".
/// </summary>
public class PayJsonData : SingletonBase<PayJsonData>
{
    private readonly DataTable table = new DataTable("PayJsonData");

    // True: the button label comes from this table instead of PayData.
    public bool GetIsJsonCtrlBt()
    {
        return table.GetBool(0, "IsJsonCtrlBt");
    }

    // True: hint 1 starts with the quoted button label.
    public bool GetHintTextDependOnBt()
    {
        return table.GetBool(0, "HintTextDependOnBt");
    }

    public int GetHintText1FontSize()
    {
        return table.GetInt(0, "HintText1FontSize");
    }

    public int GetHintText2FontSize()
    {
        return table.GetInt(0, "HintText2FontSize");
    }

    // A cost above 0 takes the place of "￥"; 0 leaves it for the caller.
    public string GetButtonText(PayType payType, float cost)
    {
        string text = table.GetString((int)payType, "ButtonText");
        return cost > 0 ? text.Replace("￥", cost.ToString()) : text;
    }

    public string GetHintText1(PayType payType)
    {
        return table.GetString((int)payType, "HintText1");
    }

    public string GetHintText2(PayType payType)
    {
        return table.GetString((int)payType, "HintText2");
    }

    public bool GetHintText1ActiveState(PayType payType)
    {
        return table.GetBool((int)payType, "HintText1Active");
    }

    public bool GetHintText2ActiveState(PayType payType)
    {
        return table.GetBool((int)payType, "HintText2Active");
    }

    public Color GetHintText1Color(PayType payType)
    {
        return table.GetColor((int)payType, "HintText1Color");
    }

    public Color GetHintText2Color(PayType payType)
    {
        return table.GetColor((int)payType, "HintText2Color");
    }

    public Color GetHintText1ShadowColor(PayType payType)
    {
        return table.GetColor((int)payType, "HintText1ShadowColor");
    }

    public Color GetHintText2ShadowColor(PayType payType)
    {
        return table.GetColor((int)payType, "HintText2ShadowColor");
    }

    public Color GetHintText1OutlineColor(PayType payType)
    {
        return table.GetColor((int)payType, "HintText1OutlineColor");
    }

    public Color GetHintText2OutlineColor(PayType payType)
    {
        return table.GetColor((int)payType, "HintText2OutlineColor");
    }

    public string GetCloseBtSprite(PayType payType)
    {
        return table.GetString((int)payType, "CloseBtSprite");
    }

    public Vector3 GetCloseBtScale(PayType payType)
    {
        return table.GetVector3((int)payType, "CloseBtScale");
    }

    public Vector3 GetNowBuyOnClickArea(PayType payType)
    {
        return table.GetVector3((int)payType, "BuyArea");
    }

    public bool GetNeedShowCancelBt(PayType payType)
    {
        return table.GetBool((int)payType, "ShowCancelBt");
    }
}
