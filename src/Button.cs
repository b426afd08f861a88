using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A sprite button: a touch that starts and ends inside its collider, without dragging, presses and
/// releases it.
/// All buttons share one input handler, so buttons made or destroyed while an event is being
/// handled never change InputManager's handler list during its dispatch.
/// </summary>
public class Button : MonoBehaviour
{
	public enum ButtonEventType { Pressed, Released }

	public event Action<string, ButtonEventType> buttonEvent;
	public Sprite price_defaultState;

	static List<Button> buttons = new List<Button>();
	static InputManager listened;

	bool disabled;
	bool pressed;
	Vector3 pressPoint;
	const float dragDistance = 0.2f;
	Dictionary<SpriteRenderer, Color> colors = new Dictionary<SpriteRenderer, Color>();

	void Awake() {
		if (listened != InputManager.instance) {
			// A new InputManager means a new scene: the old buttons are gone with the old one.
			buttons.Clear();
			listened = InputManager.instance;
			listened.inputEvent.Add(InputHandler);
		}
		buttons.Add(this);
	}

	void OnDestroy() {
		buttons.Remove(this);
	}

	static void InputHandler(InputEventDescriptor inputEvent) {
		Vector3 point = Camera.main.ScreenToWorldPoint(inputEvent.inputPosition);

		if (inputEvent.type == InputEventDescriptor.Type.InputStart) {
			// Where buttons overlap, the one nearest the camera (lowest z) takes the touch.
			Button nearest = null;
			foreach (var button in buttons) {
				if (button.Accepts(point) && (nearest == null || button.Depth < nearest.Depth))
					nearest = button;
			}
			if (nearest != null) {
				nearest.pressed = true;
				nearest.pressPoint = point;
				inputEvent.Use();
				nearest.Raise(ButtonEventType.Pressed);
			}
		} else {
			Button released = buttons.Find(button => button.pressed);
			if (released == null)
				return;
			// A touch that moves further than a tap would is a drag (as over the menu's list): it releases nothing.
			if ((point - released.pressPoint).sqrMagnitude > dragDistance * dragDistance)
				released.pressed = false;
			else if (inputEvent.type == InputEventDescriptor.Type.InputEnd) {
				released.pressed = false;
				if (released.Accepts(point))
					released.Raise(ButtonEventType.Released);
			}
		}
	}

	float Depth {
		get { return GetComponent<Collider>().bounds.center.z; }
	}

	bool Accepts(Vector3 point) {
		if (disabled || !enabled || !gameObject.activeInHierarchy)
			return false;
		Bounds bounds = GetComponent<Collider>().bounds;
		return point.x >= bounds.min.x && point.x <= bounds.max.x && point.y >= bounds.min.y && point.y <= bounds.max.y;
	}

	void Raise(ButtonEventType type) {
		if (buttonEvent != null)
			buttonEvent(name, type);
	}

	public void Disable() {
		if (disabled)
			return;
		disabled = true;
		pressed = false;
		colors.Clear();
		foreach (var sprite in GetComponentsInChildren<SpriteRenderer>()) {
			colors[sprite] = sprite.color;
			sprite.color = new Color(0.5f, 0.5f, 0.5f, sprite.color.a);
		}
	}

	public void Enable() {
		if (disabled) {
			disabled = false;
			foreach (var pair in colors)
				pair.Key.color = pair.Value;
			colors.Clear();
		}
		Transform priceBack = transform.Find("priceBack");
		if (priceBack != null && price_defaultState != null) {
			var sprite = priceBack.GetComponent<SpriteRenderer>();
			if (sprite != null)
				sprite.sprite = price_defaultState;
		}
	}
}
