// Stand-in for Unity's uGUI (UnityEngine.UI: Text, Image, Button, CanvasScaler) and UnityEvent.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public partial class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void Invoke() { foreach (var c in calls.ToArray()) c(); }
	}
}

namespace UnityEngine.UI
{
	public partial class Graphic : MonoBehaviour
	{
	}

	public partial class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public partial class Image : Graphic
	{
		public Sprite sprite;
		/// <summary>
		/// Does nothing here; Unity resizes the image to its sprite's pixel size.
		/// </summary>
		public void SetNativeSize()
		{
		}
	}

	public partial class Selectable : MonoBehaviour
	{
	}

	public partial class Button : Selectable
	{
		public partial class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public partial class CanvasScaler : MonoBehaviour
	{
		public Vector2 referenceResolution = new Vector2(800, 600);
		public float matchWidthOrHeight;
	}
}
