/*
 * Lists the folders, and optionally the files, of one path as clones of a hidden template row
 * inside a vertical group, then links keyboard and gamepad navigation between the rows, the drive
 * button and three bottom buttons. Search runs the SearchDirectory coroutine for the current path,
 * or first picks a platform root through Relocate when the path is blank. The coroutine disables
 * the buttons, clears the old rows, builds new ones from a DirectoryFinder, relinks navigation and
 * re-enables the buttons. Start must have run and the public references must be assigned before
 * Search is called.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DFWDirectoryFinder : MonoBehaviour {
	
	[HideInInspector] public GameObject BackButton;
	[HideInInspector] public GameObject OpenButton;
	[HideInInspector] public GameObject ActionButton;
	[HideInInspector] public GameObject Drive;
	[HideInInspector] public Text ItemSelected;
	[HideInInspector] public Text PathLabel;
	[HideInInspector] public GameObject verticalGroup;
	[HideInInspector] public GameObject ItemF;
	[HideInInspector] public bool ShowPath;
	[HideInInspector] public bool FindFiles;
	
	private string _path = "";
	public string PathToSearch { get { return _path; } set { _path = value; } }

	/// <summary>
	/// The template is a direct child of this object rather than of the group, so the clearing loop
	/// in SearchDirectory never destroys it. Its height is handed to the group's resizer as the
	/// size of every row.
	/// </summary>
	public void Start () {
		ItemF = transform.FindChild ("ItemF0").gameObject;
		ItemF.SetActive (false);
		
		verticalGroup = transform.Find ("VerticalGroup").gameObject;
		RectTransform trans = ItemF.GetComponent<RectTransform>();
		verticalGroup.GetComponent<DFWResizeVerticalGroup> ().itemSize = trans.sizeDelta.y;
	}

	/// <summary>
	/// A path of only whitespace counts as blank. The coroutine is started by name so that the
	/// restart in SearchDirectory can stop it by that name.
	/// </summary>
	public void Search () {

		if(PathToSearch.Trim ().Length > 0){
			StartCoroutine ("SearchDirectory");
		} else {
			Relocate ();
		}
	}

	/// <summary>
	/// Windows uses C:\\, and macOS and Linux players use /. Any other platform keeps the blank
	/// path and skips the search. Search only starts a coroutine that waits a frame, so the label
	/// and button paths below are set before the rows change.
	/// </summary>
	private void Relocate () {

		if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor){
			PathToSearch = "C:\\";
			Search ();
		} else if(Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor){
			PathToSearch = "/";
			Search ();
		} else if(Application.platform == RuntimePlatform.LinuxPlayer){
			PathToSearch = "/";
			Search ();
		}

		ItemSelected.text = PathToSearch.Trim ();

		OpenButton.GetComponent<DFWDirectoryFinderButton> ().PathToSearch = PathToSearch.Trim ();
		ActionButton.GetComponent<DFWDirectoryFinderButton> ().PathToSearch = PathToSearch.Trim ();
	}
	
	private IEnumerator SearchDirectory () {

		yield return 0;
		
		BackButton.GetComponent<Button>().interactable = false;
		OpenButton.GetComponent<Button>().interactable = false;
		ActionButton.GetComponent<Button>().interactable = false;
		
		foreach (Transform child in verticalGroup.transform) {
			Destroy(child.gameObject);
		}

		// Destroy takes effect only at the end of the frame, so if old rows existed, childCount is
		// still above zero here. The else branch then restarts the coroutine, whose opening yield
		// lets those rows disappear before the rebuild.
		if(verticalGroup.transform.childCount == 0){

			DirectoryFinder finder = new DirectoryFinder(PathToSearch.Trim ());
			finder.FindFiles = FindFiles;
			finder.Find ();
			
			if(finder.FoldersPathFound.Length > 0){
				for(int i = 0; i < finder.FoldersPathFound.Length; i++){
					// Folders come first and rows are named by position: with 3 folders and 2
					// files, the folders become ItemF0 to ItemF2 and the files ItemF3 and ItemF4.
					// The name arrays are read at the same index as the path arrays.
					GameObject newItemFolder = (GameObject)Instantiate(ItemF, new Vector3(0,0,0), Quaternion.identity);
					newItemFolder.GetComponent<DFWItemF>().ItemSelected = ItemSelected;
					newItemFolder.GetComponent<DFWItemF>().OpenButton = OpenButton.GetComponent<DFWDirectoryFinderButton>();
					newItemFolder.GetComponent<DFWItemF>().ActionButton = ActionButton.GetComponent<DFWDirectoryFinderButton>();
					newItemFolder.GetComponent<DFWItemF>().ItemPath = finder.FoldersPathFound[i].Trim ();
					newItemFolder.GetComponent<DFWItemF>().ItemName = finder.FoldersNameFound[i].Trim ();
					newItemFolder.GetComponent<DFWItemF>().IsFolder = true;
					newItemFolder.name = "ItemF" + i;
					
					newItemFolder.transform.SetParent(verticalGroup.transform, false);
					newItemFolder.transform.localScale = new Vector3(1,1,1);
					
					newItemFolder.SetActive(true);
				}
			}
			
			if(finder.FilesPathFound.Length > 0){
				for(int i = 0; i < finder.FilesPathFound.Length; i++){
					GameObject newItemFile = (GameObject)Instantiate(ItemF, new Vector3(0,0,0), Quaternion.identity);
					newItemFile.GetComponent<DFWItemF>().ItemSelected = ItemSelected;
					newItemFile.GetComponent<DFWItemF>().OpenButton = OpenButton.GetComponent<DFWDirectoryFinderButton>();
					newItemFile.GetComponent<DFWItemF>().ActionButton = ActionButton.GetComponent<DFWDirectoryFinderButton>();
					newItemFile.GetComponent<DFWItemF>().ItemPath = finder.FilesPathFound[i].Trim ();
					newItemFile.GetComponent<DFWItemF>().ItemName = finder.FilesNameFound[i].Trim ();
					newItemFile.GetComponent<DFWItemF>().IsFolder = false;
					newItemFile.name = "ItemF" + (i + finder.FoldersPathFound.Length);
					
					newItemFile.transform.SetParent(verticalGroup.transform, false);
					newItemFile.transform.localScale = new Vector3(1,1,1);
					
					newItemFile.SetActive(true);
				}
			}
			
			verticalGroup.GetComponent<DFWResizeVerticalGroup>().Resize ();
			verticalGroup.GetComponent<DFWResizeVerticalGroup>().MoveScrollbar (1f);
			
			Transform verGroupTrans = verticalGroup.transform;
			Selectable driveSel = Drive.transform.FindChild ("Button").GetComponent <Selectable>();
			Selectable backButtonSel = BackButton.GetComponent <Selectable>();
			Selectable openButtonSel = OpenButton.GetComponent <Selectable>();
			Selectable actionButtonSel = ActionButton.GetComponent <Selectable>();
			// Navigation is a struct, so each copy is edited here and assigned back below. Changes
			// made without that write-back would be lost.
			Navigation driveNav = driveSel.navigation;
			Navigation backButtonNav = backButtonSel.navigation;
			Navigation openButtonNav = openButtonSel.navigation;
			Navigation actionButtonNav = actionButtonSel.navigation;

			// Rows form a vertical chain. The drive button goes down to the first row, each row
			// goes up and down to its neighbours, and the last row goes down to the back button.
			// The three bottom buttons go up to the last row and down to the drive button. A
			// single row links up to the drive button and down to the back button.
			if(verGroupTrans.childCount > 0){
				driveNav.selectOnDown = verGroupTrans.GetChild (0).GetComponent<Selectable>();
				backButtonNav.selectOnUp = verGroupTrans.GetChild (verGroupTrans.childCount-1).GetComponent<Selectable>();
				openButtonNav.selectOnUp = verGroupTrans.GetChild (verGroupTrans.childCount-1).GetComponent<Selectable>();
				actionButtonNav.selectOnUp = verGroupTrans.GetChild (verGroupTrans.childCount-1).GetComponent<Selectable>();
				backButtonNav.selectOnDown = driveSel;
				openButtonNav.selectOnDown = driveSel;
				actionButtonNav.selectOnDown = driveSel;
				
				for(int j = 0; j < verGroupTrans.childCount; j++){
					Selectable itemFSel = verGroupTrans.GetChild(j).GetComponent<Selectable>();
					Navigation itemFNav = itemFSel.navigation;
					
					if(j == 0){
						itemFNav.selectOnUp = driveSel;
						itemFNav.selectOnDown = verGroupTrans.childCount == 1 ? BackButton.GetComponent<Selectable>() : verGroupTrans.GetChild(j+1).GetComponent<Selectable>();
						itemFSel.navigation = itemFNav;
					} else if(j < verGroupTrans.childCount-1){
						itemFNav.selectOnUp = verGroupTrans.GetChild(j-1).GetComponent<Selectable>();
						itemFNav.selectOnDown = verGroupTrans.GetChild(j+1).GetComponent<Selectable>();
						itemFSel.navigation = itemFNav;
					} else {
						itemFNav.selectOnUp = verGroupTrans.GetChild(j-1).GetComponent<Selectable>();
						itemFNav.selectOnDown = backButtonSel;
						itemFSel.navigation = itemFNav;
					}
				}
				
			} else {

				driveNav.selectOnDown = backButtonSel;
				backButtonNav.selectOnUp = driveSel;
				openButtonNav.selectOnUp = driveSel;
				actionButtonNav.selectOnUp = driveSel;
				backButtonNav.selectOnDown = driveSel;
				openButtonNav.selectOnDown = driveSel;
				actionButtonNav.selectOnDown = driveSel;
			}
			
			// Up from the drive button wraps to the back button, and left and right cycle through
			// back, open and action in a ring.
			driveNav.selectOnUp = backButtonSel;
			
			backButtonNav.selectOnLeft = actionButtonSel;
			backButtonNav.selectOnRight = openButtonSel;
			
			openButtonNav.selectOnLeft = backButtonSel;
			openButtonNav.selectOnRight = actionButtonSel;
			            
			actionButtonNav.selectOnLeft = openButtonSel;
			actionButtonNav.selectOnRight = backButtonSel;

			driveSel.navigation = driveNav;
			backButtonSel.navigation = backButtonNav;
			openButtonSel.navigation = openButtonNav;
			actionButtonSel.navigation = actionButtonNav;
			
			PathLabel.gameObject.SetActive (ShowPath);
			
			if(ShowPath){
				PathLabel.text = PathToSearch.Trim ();
			}
			
			// The back button gets the path just listed. The buttons are enabled again only once
			// the rows and navigation are complete.
			BackButton.GetComponent<DFWDirectoryFinderButton>().PathToSearch = PathToSearch.Trim ();
			BackButton.GetComponent<Button>().interactable = true;
			OpenButton.GetComponent<Button>().interactable = true;
			ActionButton.GetComponent<Button>().interactable = true;

		} else {
			
			StopCoroutine ("SearchDirectory");
			StartCoroutine ("SearchDirectory");
		}
	}
}
