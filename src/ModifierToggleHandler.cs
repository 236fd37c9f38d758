/*
 * Writes a Toggle's new state into save data, keyed by the assigned field's name, and into that
 * field on the GameplayModifiers singleton; with no field assigned it does nothing.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class ModifierToggleHandler : MonoBehaviour
{
	public FieldInfo AssignedModifier;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void OnModifierToggled(bool isToggled)
	{
		if ((object) this.AssignedModifier != null)
		{
			SaveManager.Instance.SaveData[this.AssignedModifier.Name] = this.GetComponent<Toggle>().isOn;
			this.AssignedModifier.SetValue(MonoBehaviourSingleton<GameplayModifiers>.Instance, this.GetComponent<Toggle>().isOn);
		}
	}
}
