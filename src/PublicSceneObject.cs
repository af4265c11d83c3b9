using UnityEngine;

/// <summary>
/// Kept across scenes; turns the device back key into the open module's Back while the current
/// state accepts it (the player switches it off while being born and on when the run starts).
/// </summary>
public class PublicSceneObject : MonoSingletonBase<PublicSceneObject> {

    public bool IsReceiveAndroidBackKeyEvent;

    protected override void Awake() {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }

    void Update() {
        if (!IsReceiveAndroidBackKeyEvent || !Input.GetKeyDown(KeyCode.Escape)) {
            return;
        }
        if (GameUIManager.Instance != null) {
            GameUIManager.Instance.Back();
        }
    }
}
