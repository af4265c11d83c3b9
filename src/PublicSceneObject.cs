using UnityEngine;

/// <summary>
/// Kept across scenes; turns the device back key into the open module's Back while the current
/// state accepts it (the player switches it off while being born and on when the run starts).
/// </summary>
public class PublicSceneObject : MonoSingletonBase<PublicSceneObject> {

    public bool IsReceiveAndroidBackKeyEvent;

    // The one kept across scenes; a copy placed in a reloaded scene removes itself.
    private static PublicSceneObject kept;

    void Awake() {
        if (kept != null && kept != this) {
            Destroy(this);
            return;
        }
        kept = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update() {
        if (kept != this || !IsReceiveAndroidBackKeyEvent || !Input.GetKeyDown(KeyCode.Escape)) {
            return;
        }
        if (GameUIManager.Instance != null) {
            GameUIManager.Instance.Back();
        }
    }
}
