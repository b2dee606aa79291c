/*
 * Finds the parts of a finder widget by child name and hands them to the finder, its buttons and
 * the drive list. Awake looks the children up, and Start checks that the required ones exist,
 * calling Reset only when every check passes. Reset copies the references and the FindFiles and
 * ShowPath settings into the other components. SendEventMessage forwards the configured event name
 * to the chosen object, where a handler can read ItemPath and ItemName.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class DFWDirectoryFinderController : MonoBehaviour {

	[HideInInspector] public GameObject BackButton;
	[HideInInspector] public GameObject OpenButton;
	[HideInInspector] public GameObject ActionButton;
	[HideInInspector] public Text ItemSelected;
	[HideInInspector] public Text PathLabel;

	public bool FindFiles;
	public bool ShowPath;
	public string EventFunction;
	public GameObject EventGO;
	
	private GameObject _container;
	private GameObject _drive;
	private string _itemPath;
	public string ItemPath { get { return _itemPath; } set { _itemPath = value; } }
	private string _itemName;
	public string ItemName { get { return _itemName; } set { _itemName = value; } }
	
	public DFWDirectoryFinder Finder { get { return _container.GetComponent<DFWDirectoryFinder>(); } }

	public void Awake () {
		// Each lookup yields null instead of throwing when the child is missing, which leaves the
		// checks in Start to report it.
		_container = transform.Find ("Container") == null ? null : transform.Find ("Container").gameObject;
		_drive = transform.Find ("DriveSelectionList") == null ? null : transform.Find ("DriveSelectionList").gameObject;

		BackButton = transform.Find ("BackButton") == null ? null : transform.Find ("BackButton").gameObject;
		OpenButton = transform.Find ("OpenButton") == null ? null : transform.Find ("OpenButton").gameObject;
		ActionButton = transform.Find ("ActionButton") == null ? null : transform.Find ("ActionButton").gameObject;
		ItemSelected = transform.Find ("ItemSelected") == null ? null : transform.Find ("ItemSelected").GetComponent<Text>();
		// The label comes from Footer/Path if present, otherwise from a direct Path child,
		// otherwise it is null.
		PathLabel = (transform.Find ("Footer/Path") == null ? (transform.Find ("Path") == null ? null : transform.Find ("Path").GetComponent<Text>()) : transform.Find ("Footer/Path").GetComponent<Text>());
	}

	public void Start () {
		// check turns true on any missing part. The path label counts only when ShowPath is set,
		// because the finder hides the label otherwise.
		bool check = false;
		
		if(_container == null){
			check = true;
			WarningMessage ("The Container was not found in the \"DirectoryFinderWidget_Unity/Container\" hierarchy.");
		}
		
		if(_drive == null){
			check = true;
			WarningMessage ("The DriveSelectionList was not found in the \"DirectoryFinderWidget_Unity/DriveSelectionList\" hierarchy.");
		}
		
		if(BackButton == null){
			check = true;
			WarningMessage ("The Back Button property is not established.");
		}
		
		if(OpenButton == null){
			check = true;
			WarningMessage ("The Open Button property is not established.");
		}
		
		if(ActionButton == null){
			check = true;
			WarningMessage ("The Action Button property is not established.");
		}
		
		if(ItemSelected == null){
			check = true;
			WarningMessage ("The Item Selected property is not established.");
		}
		
		if(ShowPath && PathLabel == null){
			check = true;
			WarningMessage ("The Path Label property is not established.");
		}
		
		if(string.IsNullOrEmpty(EventFunction)){
			check = true;
			WarningMessage ("The Event Function property is not established.");
		}
		
		if(!check){

			Reset ();
		}
	}

	/// <summary>
	/// Relies on every reference checked in Start being present. The open and action buttons also
	/// receive this object and the event name, while the back button receives only the finder.
	/// </summary>
	public void Reset () {

		DFWDirectoryFinder _finder = _container.GetComponent<DFWDirectoryFinder>();
		DFWDirectoryFinderButton actionB = ActionButton.GetComponent<DFWDirectoryFinderButton>();
		DFWDirectoryFinderButton openB = OpenButton.GetComponent<DFWDirectoryFinderButton>();
		DFWDirectoryFinderButton backB = BackButton.GetComponent<DFWDirectoryFinderButton>();
		DFWDrive drive = _drive.GetComponent<DFWDrive>();

		_finder.Drive = _drive;
		_finder.BackButton = BackButton;
		_finder.OpenButton = OpenButton;
		_finder.ActionButton = ActionButton;
		_finder.ItemSelected = ItemSelected;
		_finder.PathLabel = PathLabel;
		_finder.ShowPath = ShowPath;
		_finder.FindFiles = FindFiles;
		
		actionB.Finder = _finder;
		actionB.FinderController = gameObject;
		actionB.EventFunction = EventFunction;
		openB.Finder = _finder;
		openB.FinderController = gameObject;
		openB.EventFunction = EventFunction;
		
		backB.Finder = _finder;
		drive.BackButton = BackButton;
		drive.OpenButton = OpenButton;
		drive.ActionButton = ActionButton;
	}

	/// <summary>
	/// With no EventGO, the message goes to this object. For example, with EventFunction set to
	/// "MyEventFunction", a component here with that method handles it.
	/// </summary>
	public void SendEventMessage(){
		if(EventGO != null) {
			EventGO.SendMessage (EventFunction);
		} else {
			gameObject.SendMessage (EventFunction);
		}
	}

	void WarningMessage (string msg) {
	}
}
