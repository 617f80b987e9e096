// Stand-in for UnityEngine.UI's controls (the engine is not here): Selectable, Button, Toggle, Slider,
// InputField, ScrollRect and Scrollbar keep their values; there is no pointer, so a button is pressed
// by invoking its onClick, as the host and tests do, and a slider's new value calls its onValueChanged.
// A control the code reaches into (a button's image, an input field's text, a scroll view's content and
// scrollbar) finds that part where the editor's template puts it, and a placeholder control that lacks it is given one.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	static class TemplatePart
	{
		/// <summary>The T on the owner's child of that name, adding the child or the component if missing.</summary>
		internal static T Of<T>(Component owner, string child) where T : Component
		{
			Transform t = owner.transform.Find(child);
			if (t == null)
			{
				t = new GameObject(child).transform;
				t.SetParent(owner.transform, false);
			}
			T part = t.GetComponent<T>();
			return part != null ? part : t.gameObject.AddComponent<T>();
		}
	}

	public class Selectable : MonoBehaviour
	{
		public enum Transition { None, ColorTint }

		public bool interactable = true;
		public Transition transition = Transition.ColorTint;

		/// <summary>The Image on the control's own object, its target graphic.</summary>
		public Image image
		{
			get
			{
				Image own = GetComponent<Image>();
				return own != null ? own : gameObject.AddComponent<Image>();
			}
		}

		public bool IsInteractable() { return interactable; }
	}

	public class Button : Selectable
	{
		/// <summary>A click selects its button in the event system, as a press does, then calls the listeners.</summary>
		public class ButtonClickedEvent : UnityEvent
		{
			readonly Button owner;

			internal ButtonClickedEvent(Button owner) { this.owner = owner; }

			public new void Invoke()
			{
				EventSystems.EventSystem.selected = owner.gameObject;
				base.Invoke();
			}
		}

		public readonly ButtonClickedEvent onClick;

		public Button() { onClick = new ButtonClickedEvent(this); }
	}

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class Slider : Selectable
	{
		float current;

		/// <summary>Holds only the inspector-wired handler that a list declares (the code adds none).</summary>
		public readonly UnityEvent onValueChanged = new UnityEvent();

		/// <summary>A new value calls onValueChanged, as moving the slider does.</summary>
		public float value
		{
			get { return current; }
			set { if (current == value) return; current = value; onValueChanged.Invoke(); }
		}
	}

	public class Scrollbar : Selectable { }

	public class InputField : Selectable
	{
		string content = "";

		/// <summary>The child "Text" that shows what was typed.</summary>
		public Text textComponent { get { return TemplatePart.Of<Text>(this, "Text"); } }

		/// <summary>Setting the text (as typing does) also shows it in the text component.</summary>
		public string text
		{
			get { return content; }
			set { content = value ?? ""; textComponent.text = content; }
		}

		/// <summary>Focuses the field for typing; there is no on-screen keyboard to open.</summary>
		public void ActivateInputField() { }
	}

	public class ScrollRect : MonoBehaviour
	{
		public enum MovementType { Elastic, Clamped }

		public bool vertical = true;
		public MovementType movementType = MovementType.Elastic;

		public RectTransform content { get { return TemplatePart.Of<RectTransform>(this, "Content"); } }

		public Scrollbar verticalScrollbar { get { return TemplatePart.Of<Scrollbar>(this, "Scrollbar Vertical"); } }
	}
}
