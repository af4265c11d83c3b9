/*
 * Fills a payment popup's text meshes, close-button sprite and click collider for one pay type,
 * using platform settings and the JSON-backed pay data. The button caption is the platform's own
 * text unless the version type is ShenHe or GuangDian, or that text is empty or "0". In those
 * cases it comes from the JSON data when JSON controls the button, and from PayData otherwise.
 * After all text is set, every "￥" is replaced with the cost. The optional callback then learns
 * whether a cancel button should show.
 */
using UnityEngine;
using System;


public class PayUIConfigurator
{
    public delegate void PayUIConfigCallHander<T>(T t);
    /// <summary>
    /// Static, so each call overwrites it; omitting the argument clears any earlier handler.
    /// </summary>
    public static event PayUIConfigCallHander<bool> CancelBtConfigCall;
    public static void PayUIConfig(
        PayType payType,
        EasyFontTextMesh Hint1, 
        EasyFontTextMesh Hint2, 
        EasyFontTextMesh GetBt, 
        tk2dSprite CloseBt, 
        BoxCollider btArea,
        PayUIConfigCallHander<bool> cancelBtConfigCall=null
        )
    {
        CancelBtConfigCall = cancelBtConfigCall;
        string hint1;
        string btText;
        float cost = PayData.Instance.GetCost(payType);
        if (PlatformSetting.Instance.PayVersionType == PayVersionItemType.ShenHe || 
            PlatformSetting.Instance.PayVersionType == PayVersionItemType.GuangDian || 
            string.IsNullOrEmpty(PlatformSetting.Instance.PayButtonText) ||
            PlatformSetting.Instance.PayButtonText == "0")
        {
            if (PayJsonData.Instance.GetIsJsonCtrlBt())
            {
                btText = PayJsonData.Instance.GetButtonText(payType, 0f);
            }
            else
            {
                btText = PayData.Instance.GetPayBtName(payType);
            }
        }
        else
        {
            btText = PlatformSetting.Instance.PayButtonText;
        }
        hint1 = PayJsonData.Instance.GetHintText1(payType);
        if (PayJsonData.Instance.GetHintTextDependOnBt())
        {
            // No separator is added: caption Buy and hint "to unlock" give "\"Buy\"to unlock".
            hint1 = "\"" + btText + "\"" + hint1;
        }

        GetBt.text = btText;

        // Active state is set separately from text, so a hidden hint still receives its text and
        // colors.
        Hint1.gameObject.SetActive(PayJsonData.Instance.GetHintText1ActiveState(payType));

        Hint2.gameObject.SetActive(PayJsonData.Instance.GetHintText2ActiveState(payType));

        Hint1.text = hint1;
        Hint2.text = PayJsonData.Instance.GetHintText2(payType);

        Hint1.FontColorTop = PayJsonData.Instance.GetHintText1Color(payType);
        Hint1.FontColorBottom = PayJsonData.Instance.GetHintText1Color(payType);

        Hint2.FontColorTop = PayJsonData.Instance.GetHintText2Color(payType);
        Hint2.FontColorBottom = PayJsonData.Instance.GetHintText2Color(payType);

        // Shadow and outline colors are written only when that effect is already enabled on the
        // mesh; the JSON never switches it on.
        if (Hint1.EnableShadow)
        {
            Hint1.ShadowColor = PayJsonData.Instance.GetHintText1ShadowColor(payType);
        }
        if (Hint2.EnableShadow)
        {
            Hint2.ShadowColor = PayJsonData.Instance.GetHintText2ShadowColor(payType);
        }

        if (Hint1.EnableOutline)
        {
            Hint1.OutlineColor = PayJsonData.Instance.GetHintText1OutlineColor(payType);
        }
        if (Hint2.EnableOutline)
        {
            Hint2.OutlineColor = PayJsonData.Instance.GetHintText2OutlineColor(payType);
        }

        Hint1.FontSize = PayJsonData.Instance.GetHintText1FontSize();
        Hint1.Size = PayJsonData.Instance.GetHintText1FontSize();

        Hint2.FontSize = PayJsonData.Instance.GetHintText2FontSize();
        Hint2.Size = PayJsonData.Instance.GetHintText2FontSize();

        CloseBt.SetSprite(PayJsonData.Instance.GetCloseBtSprite(payType));
        CloseBt.scale = PayJsonData.Instance.GetCloseBtScale(payType);

        btArea.size = PayJsonData.Instance.GetNowBuyOnClickArea(payType);

        // Runs last, so placeholders copied into hint1 from the caption are replaced too; a cost
        // of 6f yields "6".
        Hint1.text = Hint1.text.Replace("￥", cost.ToString());
        Hint2.text = Hint2.text.Replace("￥", cost.ToString());
        GetBt.text = GetBt.text.Replace("￥", cost.ToString());

        if (CancelBtConfigCall!=null)
        {
            CancelBtConfigCall(PayJsonData.Instance.GetNeedShowCancelBt(payType));
        }
    }
}
