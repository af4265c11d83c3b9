using UnityEngine;

/// <summary>
/// Shared work of the pay panels (treasure, gift pack): the panel child shows the offer configured
/// through PayUIConfigurator; a free offer is taken at once, a paid one goes through billing.
/// </summary>
public class PayPanelBase : UIBoxBase {

    public GameObject panel;
    public EasyFontTextMesh hint1Text;
    public EasyFontTextMesh hint2Text;
    public EasyFontTextMesh buyButtonText;
    public tk2dSprite closeButton;
    public BoxCollider buyButtonArea;
    // The offer's cancel button (the data says per offer whether it shows); it closes as the X.
    public GameObject goCancelButton;

    protected PayType payType;
    protected System.Action callBack;
    private bool isPaying;

    protected virtual void Awake() {
        if (panel != null) {
            panel.SetActive(false);
        }
    }

    public void Show(PayType payType, System.Action callBack) {
        this.payType = payType;
        this.callBack = callBack;
        isPaying = false;
        panel.SetActive(true);
        PayUIConfigurator.PayUIConfig(payType, hint1Text, hint2Text, buyButtonText, closeButton, buyButtonArea, ShowCancelButton);
        Debug.Log("Pay panel " + payType + ": " + buyButtonText.text);
    }

    public override void Hide() {
        panel.SetActive(false);
    }

    public override void Back() {
        CloseOnClick();
    }

    public bool IsShowing() {
        return panel != null && panel.activeSelf;
    }

    public void BuyOnClick() {
        if (!IsShowing() || isPaying) {
            return;
        }
        if (IsFree(payType)) {
            Bought(payType);
            return;
        }
        isPaying = true;
        PayType paying = payType;
        Billing.Pay(GetProductId(paying), delegate(bool paid) {
            isPaying = false;
            if (!paid) {
                Debug.Log("Pay " + paying + " not paid");
                return;
            }
            Bought(paying);
        });
    }

    /// <summary>
    /// No item and no callback; a run paused for this panel goes on unless another module is open.
    /// </summary>
    public void CloseOnClick() {
        if (!IsShowing()) {
            return;
        }
        callBack = null;
        Hide();
        ResumeRun();
    }

    void Bought(PayType bought) {
        GrantItems(bought);
        Debug.Log("Pay " + bought + " taken");
        // A payment answered after the panel moved on still grants, but leads nowhere.
        if (bought != payType || !IsShowing()) {
            return;
        }
        // Hidden before the callback: a callback may show this panel again (HUD BuyMagnet).
        System.Action call = callBack;
        callBack = null;
        Hide();
        if (call != null) {
            call();
        } else {
            ResumeRun();
        }
    }

    void ResumeRun() {
        if (GameController.Instance == null || !GameData.Instance.IsPause) {
            return;
        }
        if (GameUIManager.Instance != null && GameUIManager.Instance.GetOpenModule() != UISceneModuleType.GamePlayerUI) {
            return;
        }
        if (PlayerController.Instance == null || !PlayerController.Instance.isStartRun || PlayerController.Instance.isDead) {
            return;
        }
        if (UIGuideControllor.Instance != null && UIGuideControllor.Instance.IsShowing()) {
            return;
        }
        GameController.Instance.ResumeGame();
    }

    void ShowCancelButton(bool show) {
        goCancelButton.SetActive(show);
    }

    bool IsFree(PayType type) {
        return type == PayType.FreeYizeGift || PayData.Instance.GetCost(type) <= 0;
    }

    string GetProductId(PayType type) {
        return type.ToString();
    }

    /// <summary>
    /// Adds the offer's items: each "ItemType=count" part of the row's Items column.
    /// </summary>
    void GrantItems(PayType type) {
        string items = PayData.Instance.GetItems(type);
        if (string.IsNullOrEmpty(items)) {
            return;
        }
        string[] parts = items.Split(';');
        for (int i = 0; i < parts.Length; i++) {
            PlayerData.ItemType itemType = (PlayerData.ItemType)System.Enum.Parse(typeof(PlayerData.ItemType), parts[i].Split('=')[0]);
            int count = ConvertTool.StringToAnyTypeArray<int>(parts[i], '=')[1];
            PlayerData.Instance.AddItemNum(itemType, count);
            Debug.Log("Got " + itemType + " x" + count);
        }
    }
}
