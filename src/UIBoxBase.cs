using UnityEngine;

/// <summary>
/// Base of every screen. The default Show/Hide switch the screen's own GameObject; screens whose
/// script must stay awake (timers, Instance) keep it active and switch a child panel instead.
/// </summary>
public class UIBoxBase : MonoBehaviour {

    public virtual void Init() {
    }

    public virtual void Show() {
        gameObject.SetActive(true);
    }

    public virtual void Hide() {
        gameObject.SetActive(false);
    }

    // The device back key while this screen is the open module.
    public virtual void Back() {
        Hide();
    }
}
