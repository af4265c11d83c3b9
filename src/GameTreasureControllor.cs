using UnityEngine;

/// <summary>
/// The treasure (gift bag) panel: the HUD's gift button and the gift-bag prop open it.
/// </summary>
public class GameTreasureControllor : PayPanelBase {

    public static GameTreasureControllor Instance;

    protected override void Awake() {
        Instance = this;
        base.Awake();
    }

    public void Show(PayType payType) {
        Show(payType, null);
    }
}
