using System.Collections;
using UnityEngine;

/// <summary>
/// In-run hints: the win effect, and the role-relay and dead-fly offers after a death in WuJin.
/// The script stays active; the hint itself is the panel child.
/// </summary>
public class HintInGameControllor : UIBoxBase {

    public enum HintType {
        Win,
        RoleRelay,
        DeadFly,
    }

    public static HintInGameControllor Instance;

    public GameObject panel;
    public GameObject goWinHint;
    public GameObject goRoleRelayHint;
    public GameObject goDeadFlyHint;

    // The win effect plays this long before its callback opens the score module.
    public float winEffectTime = 1.5f;
    // An offer plays this long, as the win hint does, then its callback runs.
    public float offerAcceptTime = 1f;

    private HintType hintType;
    private System.Action callBack;

    void Awake() {
        Instance = this;
        panel.SetActive(false);
    }

    public void InitData(HintType type, System.Action callBack) {
        this.hintType = type;
        this.callBack = callBack;
    }

    public override void Show() {
        StopCoroutine("HintIE");
        panel.SetActive(true);
        goWinHint.SetActive(hintType == HintType.Win);
        goRoleRelayHint.SetActive(hintType == HintType.RoleRelay);
        goDeadFlyHint.SetActive(hintType == HintType.DeadFly);
        Debug.Log("Hint: " + hintType);
        StartCoroutine("HintIE");
    }

    public override void Hide() {
        StopCoroutine("HintIE");
        panel.SetActive(false);
        GameUIManager.Instance.HideModule(UISceneModuleType.HintInGame);
    }

    // A hint cannot be backed out of: the win leads on to the score and the offer is taken.
    public override void Back() {
    }

    IEnumerator HintIE() {
        yield return new WaitForSeconds(hintType == HintType.Win ? winEffectTime : offerAcceptTime);
        // Hidden first, so a callback that opens a module is not undone by the hide.
        System.Action call = callBack;
        callBack = null;
        Hide();
        if (call != null) {
            call();
        }
    }
}
