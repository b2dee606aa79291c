/*
 * On Ctrl+V, replaces the attached UIInput's whole text with the clipboard text read through a
 * temporary TextEditor.
 */
using UnityEngine;

[RequireComponent(typeof(UIInput))]
public class InputPaste : MonoBehaviour {
	
	private UIInput input;
	
	void Awake() {
		input = GetComponent<UIInput>();
	}
	
	void Update() {
		
		if(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {
			if(Input.GetKeyDown(KeyCode.V)) {
				TextEditor te = new TextEditor();
				te.Paste();
				input.text = te.content.text;
			}
		}
	}
}
