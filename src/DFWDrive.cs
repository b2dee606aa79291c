/*
 * Fills a scroll list with one row per drive and keeps up/down navigation linked between a toggle
 * button, those rows, the finder's first entry and the back button. Start finds the child objects,
 * hides the template row, gives its height to the group resizer and starts a search. The search
 * coroutine disables the three action buttons, then clears and rebuilds the rows, selects the
 * first row, chains their navigation and re-enables the buttons. Update re-points the toggle's
 * down link every frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DFWDrive : MonoBehaviour {

	/// <summary>
	/// Search does nothing while this is null, so it must be set before Start runs.
	/// </summary>
	[HideInInspector]public DFWDirectoryFinder Finder;
	[HideInInspector]public GameObject scrollRect;
	[HideInInspector]public GameObject verticalGroup;
	[HideInInspector]public GameObject item0;
	[HideInInspector]public GameObject BackButton;
	[HideInInspector]public GameObject OpenButton;
	[HideInInspector]public GameObject ActionButton;

	public void Start(){
		scrollRect = transform.Find ("ScrollRect").gameObject;
		scrollRect.SetActive (false);

		// Template row: it stays inactive, and only its clones are shown.
		item0 = scrollRect.transform.Find ("Item0").gameObject;
		item0.SetActive (false);

		verticalGroup = scrollRect.transform.Find ("VerticalGroup").gameObject;
		RectTransform item0Rect = item0.GetComponent<RectTransform> ();
		// The resizer sizes the group from this per-row height.
		verticalGroup.GetComponent<DFWResizeVerticalGroup> ().itemSize = item0Rect.sizeDelta.y;

		Search ();
	}
	
	public void Update(){
		Toggle bt = transform.FindChild ("Button").GetComponent<Toggle> ();
		Transform vg = verticalGroup.transform;

		Selectable sel = transform.FindChild ("Button").GetComponent<Selectable> ();
		Navigation nav = sel.navigation;

		Selectable fNav = null;
		if (Finder.transform.FindChild ("VerticalGroup").childCount > 0) {
			fNav = Finder.transform.FindChild ("VerticalGroup").GetChild (0).GetComponent<Selectable> ();
		}

		// When off, down goes to the finder's first entry, or to the back button if that list is
		// empty. When on, it goes to the first drive row if there is one, with the same fallback.
		if (!bt.isOn) {
			nav.selectOnDown =  fNav != null? fNav : BackButton.GetComponent<Selectable>();
		} else {
			if(vg.childCount > 0){
				nav.selectOnDown = vg.GetChild(0).GetComponent<Selectable>();
			}else{
				nav.selectOnDown = fNav != null? fNav : BackButton.GetComponent<Selectable>();
			}
		}
		sel.navigation = nav;
	}

	public void Search(){
		if (Finder != null) {
			StartCoroutine("SearchDrives");
		}
	}

	IEnumerator SearchDrives(){
		// Destroy removes children only at the end of the frame, so this one-frame wait lets a
		// restarted run find the group empty.
		yield return 0;

		BackButton.GetComponent<Button> ().interactable = false;
		OpenButton.GetComponent<Button> ().interactable = false;
		ActionButton.GetComponent<Button> ().interactable = false;

		foreach (Transform child in verticalGroup.transform) {
			GameObject.Destroy(child.gameObject);
		}

		// Right after a non-empty group is cleared, the count is still above zero in this frame,
		// so the else branch restarts the coroutine and the rebuild happens a frame later.
		if (verticalGroup.transform.childCount == 0) {
			LogicalVolume drive = new LogicalVolume ();
			drive.Find ();
			for (int i = 0; i < drive.DrivesPath.Length; i++) {
				// Index i pairs DrivesPath[i] with DrivesName[i].
				GameObject newItem = (GameObject)Instantiate (item0, Vector3.zero, Quaternion.identity);
				newItem.GetComponent<DFWDriveItem> ().Finder = Finder;
				newItem.GetComponent<DFWDriveItem> ().Drive = gameObject;
				newItem.GetComponent<DFWDriveItem> ().OpenButton = OpenButton;
				newItem.GetComponent<DFWDriveItem> ().ActionButton = ActionButton;
				newItem.GetComponent<DFWDriveItem> ().Path = drive.DrivesPath [i];
				newItem.GetComponent<DFWDriveItem> ().Name = drive.DrivesName [i];
				newItem.name = "Item" + i;
				newItem.transform.SetParent (verticalGroup.transform, false);
				newItem.SetActive (true);
			}
			verticalGroup.GetComponent<DFWResizeVerticalGroup> ().Resize ();

			verticalGroup.transform.GetChild (0).GetComponent<DFWDriveItem> ().ItemSelected ();

			Transform verGroupTrans = verticalGroup.transform;

			Selectable driveSel = transform.FindChild ("Button").GetComponent<Selectable> ();
			Navigation driveNav = driveSel.navigation;
			Selectable firstItemF = null;
			if (Finder.transform.FindChild ("VerticalGroup").childCount > 0) {
				firstItemF = Finder.transform.FindChild ("VerticalGroup").GetChild (0).GetComponent<Selectable> ();
			}
			if (verGroupTrans.childCount > 0) {
				driveNav.selectOnDown = verGroupTrans.GetChild (0).GetComponent<Selectable> ();
				for (int i = 0; i < verGroupTrans.childCount; i++) {
					Selectable itemSel = verGroupTrans.GetChild (i).GetComponent<Selectable> ();
					Navigation itemNav = itemSel.navigation;

					// With three rows, Item0 goes up to the toggle and down to Item1, and Item1
					// sits between Item0 and Item2. Item2 goes down to the finder's first entry,
					// or to the toggle if there is none. A single row goes down straight to that
					// fallback.
					if (i == 0) {
						itemNav.selectOnUp = driveSel;
						itemNav.selectOnDown = verGroupTrans.childCount == 1? firstItemF != null? firstItemF : driveSel : verGroupTrans.GetChild (i + 1).GetComponent<Selectable> ();
						itemSel.navigation = itemNav;
					}else if(i < verGroupTrans.childCount - 1 ){
						itemNav.selectOnUp = verGroupTrans.GetChild (i - 1).GetComponent<Selectable> ();
						itemNav.selectOnDown = verGroupTrans.GetChild (i + 1).GetComponent<Selectable> ();
						itemSel.navigation = itemNav;
					}else{
						itemNav.selectOnUp = verGroupTrans.GetChild (i - 1).GetComponent<Selectable> ();
						itemNav.selectOnDown = firstItemF != null? firstItemF : driveSel;
						itemSel.navigation = itemNav;
					}
				}
			}
			driveSel.navigation = driveNav;

			BackButton.GetComponent<Button> ().interactable = true;
			OpenButton.GetComponent<Button> ().interactable = true;
			ActionButton.GetComponent<Button> ().interactable = true;
		} else {
			StopCoroutine("SearchDrives");
			StartCoroutine("SearchDrives");
		}
	}
}
