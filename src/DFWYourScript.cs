/*
 * Reads the item name and path stored on this object's controller when the event message arrives.
 */
using UnityEngine;

public class DFWYourScript : MonoBehaviour {
	
	public void MyEventFunction () {
		string myItemName = gameObject.GetComponent<DFWDirectoryFinderController>().ItemName;
		string myItemPath = gameObject.GetComponent<DFWDirectoryFinderController>().ItemPath;
	}

}
