using UnityEngine;

// Shows TooltipText through the NGUI tooltip while the pointer is over this widget.
public class TooltipShow : MonoBehaviour
{
	public string TooltipText { get; set; }

	void OnHover(bool isOver)
	{
		if (isOver && !string.IsNullOrEmpty(TooltipText))
		{
			UITooltip.ShowText(TooltipText);
		}
		else
		{
			UITooltip.ShowText(null);
		}
	}
}
