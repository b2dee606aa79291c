/*
 * On click, fills the InputKey field from the system clipboard through a new TextEditor's Paste,
 * replacing whatever was typed.
 */
#region

using UnityEngine;

#endregion

public class ButtonPasteKey : MonoBehaviour {
    private UIInput inputLabel;

    private void Awake() {
        GameObject key = GameObject.Find("InputKey");
        inputLabel = key.GetComponentInChildren<UIInput>();
    }


    private void OnClick() {
        TextEditor te = new TextEditor();
        te.Paste();
        inputLabel.text = te.content.text;
    }
}
