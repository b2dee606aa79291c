// Stand-in for UnityEngine.UI / UnityEngine.EventSystems (uGUI): RectTransform, Text, Selectable, Button, Toggle and Navigation as plain state.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	public class Graphic : UnityEngine.EventSystems.UIBehaviour { }

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		string value = "";

		public virtual string text { get { return value; } set { this.value = value ?? ""; } }
	}

	public struct Navigation
	{
		public Selectable selectOnUp { get; set; }
		public Selectable selectOnDown { get; set; }
		public Selectable selectOnLeft { get; set; }
		public Selectable selectOnRight { get; set; }
	}

	public class Selectable : UnityEngine.EventSystems.UIBehaviour
	{
		public Navigation navigation { get; set; }
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable { }

	public class Toggle : Selectable
	{
		/// <summary>
		/// Only stores the flag; Unity's Toggle also notifies its group and raises onValueChanged
		/// when isOn changes.
		/// </summary>
		public bool isOn { get; set; }
	}
}
