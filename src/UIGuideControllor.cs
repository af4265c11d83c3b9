using UnityEngine;
using DG.Tweening;

/// <summary>
/// The tutorial's overlay: a hand over the guided HUD button and a bubble tip. The run is paused
/// while it shows; the guide's own tap resumes it and presses the guided button, since the HUD
/// buttons are ignored during the tutorial.
/// </summary>
public class UIGuideControllor : MonoBehaviour {

    public static UIGuideControllor Instance;

    public GameObject panel;
    public GameObject goJumpGuide;
    public GameObject goAttackGuide;
    public GameObject goBubbleTip;
    public EasyFontTextMesh bubbleTipText;
    // Flipped by the tip's direction so its arrow points at the guided button.
    public Transform bubbleTipArrow;

    private UIGuideType guideType;
    private bool isShowing;

    void Awake() {
        Instance = this;
        HideAll();
    }

    public void Show(UIGuideType type) {
        guideType = type;
        isShowing = true;
        panel.SetActive(true);
        DOTween.Kill("UIGuideAnim");
        goJumpGuide.transform.localScale = Vector3.one;
        goAttackGuide.transform.localScale = Vector3.one;
        goJumpGuide.SetActive(type == UIGuideType.GamePlayerUIJumpGuide);
        goAttackGuide.SetActive(type == UIGuideType.GamePlayerUIAttackGuide);
        EventLayerController.Instance.SetEventLayer(EventLayer.Guide);
    }

    /// <summary>
    /// As Show, with the hand pulsing over the button.
    /// </summary>
    public void ShowAnim(UIGuideType type) {
        Show(type);
        GameObject hand = type == UIGuideType.GamePlayerUIJumpGuide ? goJumpGuide : goAttackGuide;
        hand.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.4f).SetLoops(-1, LoopType.Yoyo).SetId("UIGuideAnim");
    }

    public void ShowBubbleTip(string text, Vector3 pos, int dir) {
        goBubbleTip.SetActive(true);
        goBubbleTip.transform.localPosition = pos;
        bubbleTipText.text = text;
        bubbleTipArrow.localScale = new Vector3(dir, 1, 1);
        Debug.Log("Guide tip: " + text);
    }

    public bool IsShowing() {
        return isShowing;
    }

    public void GuideOnClick() {
        if (!isShowing) {
            return;
        }
        UIGuideType type = guideType;
        HideAll();
        EventLayerController.Instance.SetEventLayer(EventLayer.Normal);
        GameController.Instance.ResumeGame();
        if (type == UIGuideType.GamePlayerUIJumpGuide) {
            PlayerController.Instance.isTouchJump = true;
        } else if (type == UIGuideType.GamePlayerUIAttackGuide) {
            PlayerController.Instance.isTouchAttack = true;
        }
        // The last step clears the player's guide flag when it shows; its tap ends the tutorial.
        if (!PlayerController.Instance.GetIsNewPlayerGuide()) {
            PlayerData.Instance.SetNewPlayerState(false);
            Debug.Log("Guide done");
        }
    }

    void HideAll() {
        DOTween.Kill("UIGuideAnim");
        isShowing = false;
        panel.SetActive(false);
        goJumpGuide.SetActive(false);
        goAttackGuide.SetActive(false);
        goBubbleTip.SetActive(false);
    }
}
