using UnityEngine;

/// <summary>
/// A text box that shows for some seconds, then hides itself.
/// </summary>
public class DialogBox : MonoBehaviour {

    public static DialogBox Instance;

    public GameObject panel;
    public EasyFontTextMesh dialogText;

    void Awake() {
        Instance = this;
        if (panel != null) {
            panel.SetActive(false);
        }
    }

    public void ShowDialog(string text, float seconds) {
        CancelInvoke("HideDialog");
        if (panel != null) {
            panel.SetActive(true);
        }
        if (dialogText != null) {
            dialogText.text = text;
        }
        Debug.Log("Dialog: " + text.Replace("\n", " "));
        Invoke("HideDialog", seconds);
    }

    void HideDialog() {
        if (panel != null) {
            panel.SetActive(false);
        }
    }
}
