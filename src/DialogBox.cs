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
        panel.SetActive(false);
    }

    public void ShowDialog(string text, float seconds) {
        CancelInvoke("HideDialog");
        panel.SetActive(true);
        dialogText.text = text;
        Debug.Log("Dialog: " + text.Replace("\n", " "));
        Invoke("HideDialog", seconds);
    }

    void HideDialog() {
        panel.SetActive(false);
    }
}
