// Stand-in for the Directory Finder package's uGUI components: list rows, drive rows, the Back/Open/Action buttons and the list sizer.
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class DFWDirectoryFinderButton : MonoBehaviour
{
	public string PathToSearch = "";
	public DFWDirectoryFinder Finder;
	public GameObject FinderController;
	public string EventFunction;

	void OnClick()
	{
		if (FinderController == null)
			Back();
		else if (gameObject.name == "OpenButton")
			Open();
		else
			Choose();
	}

	public void Back()
	{
		string current = PathToSearch.Trim();
		DirectoryInfo parent = null;
		if (current.Length > 0)
		{
			try { parent = Directory.GetParent(Path.GetFullPath(current)); }
			catch (System.ArgumentException) { }
			catch (IOException) { }
		}
		Finder.PathToSearch = parent == null ? "" : parent.FullName;
		Finder.Search();
	}

	public void Open()
	{
		if (Directory.Exists(PathToSearch.Trim()))
		{
			Finder.PathToSearch = PathToSearch.Trim();
			Finder.Search();
		}
		else
			Choose();
	}

	public void Choose()
	{
		string chosen = PathToSearch.Trim();
		if (chosen.Length == 0 || string.IsNullOrEmpty(EventFunction))
			return;
		DFWDirectoryFinderController controller = FinderController.GetComponent<DFWDirectoryFinderController>();
		controller.ItemPath = chosen;
		string leaf = Path.GetFileName(chosen.TrimEnd('/', '\\'));
		controller.ItemName = leaf.Length > 0 ? leaf : chosen;
		controller.SendEventMessage();
	}
}

public class DFWItemF : MonoBehaviour
{
	public Text ItemSelected;
	public DFWDirectoryFinderButton OpenButton;
	public DFWDirectoryFinderButton ActionButton;
	public string ItemPath;
	public string ItemName;
	public bool IsFolder;

	void Start()
	{
		Text label = GetComponentInChildren<Text>();
		if (label != null)
			label.text = ItemName;
	}

	void OnClick()
	{
		if (ItemSelected != null)
			ItemSelected.text = ItemPath;
		OpenButton.PathToSearch = ItemPath;
		ActionButton.PathToSearch = ItemPath;
	}
}

public class DFWDriveItem : MonoBehaviour
{
	public DFWDirectoryFinder Finder;
	public GameObject Drive;
	public GameObject OpenButton;
	public GameObject ActionButton;
	public string Path;
	public string Name;

	void Start()
	{
		Text label = GetComponentInChildren<Text>();
		if (label != null)
			label.text = Name;
	}

	void OnClick()
	{
		ItemSelected();
	}

	public void ItemSelected()
	{
		OpenButton.GetComponent<DFWDirectoryFinderButton>().PathToSearch = Path;
		ActionButton.GetComponent<DFWDirectoryFinderButton>().PathToSearch = Path;
		Transform button = Drive.transform.FindChild("Button");
		Text label = button != null ? button.GetComponentInChildren<Text>() : null;
		if (label != null)
			label.text = Name;
		Finder.PathToSearch = Path;
		Finder.Search();
	}
}

public class DFWResizeVerticalGroup : MonoBehaviour
{
	public float itemSize;
	public float height;
	public float scrollValue = 1f;

	public void Resize()
	{
		int shown = 0;
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf)
				shown++;
		}
		height = itemSize * shown;
	}

	public void MoveScrollbar(float value)
	{
		scrollValue = value;
	}
}
