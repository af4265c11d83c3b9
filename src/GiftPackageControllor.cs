using UnityEngine;

/// <summary>
/// The coin and jewel pack panel, offered when the player is short of either.
/// </summary>
public class GiftPackageControllor : PayPanelBase {

    public static GiftPackageControllor Instance;

    protected override void Awake() {
        Instance = this;
        base.Awake();
    }
}
