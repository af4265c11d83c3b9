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

    protected virtual void Awake() {
        panel.SetActive(false);
    }

    public void Show(PayType payType, System.Action callBack) {
        this.payType = payType;
        this.callBack = callBack;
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
        return panel.activeSelf;
    }

    public void BuyOnClick() {
        if (!IsShowing()) {
            return;
        }
        // A free offer is taken at once.
        if (PayData.Instance.GetCost(payType) <= 0) {
            Bought();
            return;
        }
        Billing.Pay(payType.ToString(), delegate(bool paid) {
            if (!paid) {
                Debug.Log("Pay " + payType + " not paid");
                return;
            }
            Bought();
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

    void Bought() {
        GrantItems();
        Debug.Log("Pay " + payType + " taken");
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
        // The UI scene has no run.
        if (GameController.Instance == null || !GameData.Instance.IsPause) {
            return;
        }
        if (GameUIManager.Instance.GetOpenModule() != UISceneModuleType.GamePlayerUI || !PlayerController.Instance.isStartRun
            || PlayerController.Instance.isDead || UIGuideControllor.Instance.IsShowing()) {
            return;
        }
        GameController.Instance.ResumeGame();
    }

    void ShowCancelButton(bool show) {
        goCancelButton.SetActive(show);
    }

    /// <summary>
    /// Adds the offer's items: each "ItemType=count" part of the row's Items column.
    /// </summary>
    void GrantItems() {
        string items = PayData.Instance.GetItems(payType);
        if (string.IsNullOrEmpty(items)) {
            return;
        }
        string[] parts = items.Split(';');
        for (int i = 0; i < parts.Length; i++) {
            string[] pair = parts[i].Split('=');
            PlayerData.ItemType itemType = (PlayerData.ItemType)System.Enum.Parse(typeof(PlayerData.ItemType), pair[0]);
            int count = int.Parse(pair[1]);
            PlayerData.Instance.AddItemNum(itemType, count);
            Debug.Log("Got " + itemType + " x" + count);
        }
    }
}
