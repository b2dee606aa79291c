using UnityEngine;

// Progress bar made of repeated items (its children, e.g. one heart a life): each item stands for
// valuePerItem, and an item shows while any of its share is filled, so 250 with 100 an item shows
// three items.
public class UIRepeatProgressBar : MonoBehaviour
{
	public int valuePerItem = 100;

	private int value;

	public int valueCurrent
	{
		get { return value; }
		set
		{
			this.value = value;
			UpdateItems();
		}
	}

	void Awake()
	{
		UpdateItems();
	}

	private void UpdateItems()
	{
		for (int i = 0; i < transform.childCount; ++i)
		{
			GameObject item = transform.GetChild(i).gameObject;
			bool show = value > i * valuePerItem;
			if (item.activeSelf != show)
			{
				item.SetActive(show);
			}
		}
	}
}
