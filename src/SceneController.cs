using System.Collections.Generic;
using UnityEngine;

// Базовый класс для всех контроллеров
// Контроллеры обладают способностью регистрировать кнопки и вызывать обработчик нажатий
public abstract class SceneController : MonoBehaviour
{	
	public List<Button> registeredButtons;
	
	// Автоматическая регистрация всех кнопок в списке
	public void AutoRegisterButtons()
	{
		foreach(var registeredButton in registeredButtons)
		{
			if(registeredButton != null)
				registeredButton.buttonEvent += ButtonHandler;
		}
	}

	protected void RegisterButton(Button button, string id)
	{
		button.name = id;
		button.buttonEvent += ButtonHandler;
	}

	protected abstract void ButtonHandler(string buttonId, Button.ButtonEventType eventType);
}
