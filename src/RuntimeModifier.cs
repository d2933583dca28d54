/*
 * Toggles two groups of objects between a begin state and an end state. The first BeginStateItems
 * entry acts as the trigger: its activeSelf is watched each frame, copied onto the begin group,
 * and inverted onto the end group. A click on InteractionButton flips every object in both groups.
 */
using UnityEngine;
using UniRx;
using System.Linq;
using System;

public class RuntimeModifier : MonoBehaviour
{
	[Tooltip("Add at least one GameObject here, that has an 'Item'-script itself.")]
	public GameObject[] BeginStateItems;

	public GameObject[] EndStateItems;

	GameObject TriggerItem;

	public Plugins.Spaghetti.GalreVik.Behaviour.Clickable InteractionButton;

	void Start()
	{
		InteractionButton?.OnClickAsObservable().Subscribe(_ => SwitchState());

		TriggerItem = BeginStateItems.FirstOrDefault();


		// Automatically enable/disable groups when the state of the variable is changed
		if (TriggerItem != null)
		{
			TriggerItem
				.ObserveEveryValueChanged(i => i.activeSelf)
				.Subscribe(isOn => ActivateCorrectItemGroup(isOn));

			ActivateCorrectItemGroup(TriggerItem.activeSelf);
		}
	}

	private void ActivateCorrectItemGroup(bool isOn)
	{
		foreach (var item in BeginStateItems)
		{
			if (item != null)
			{
				item.SetActive(isOn);
			}
		}

		foreach (var item in EndStateItems)
		{
			if (item != null)
			{
				item.SetActive(!isOn);
			}
		}
	}

	public void SwitchState()
	{
		// Each object is flipped on its own. If the trigger changes as a result, the watcher then
		// realigns both groups to its new state.
		SwitchItemsActivation(BeginStateItems);
		SwitchItemsActivation(EndStateItems);

	}

	void SwitchItemsActivation(GameObject[] items)
	{
		foreach (var item in items)
		{
			if (item != null)
			{
				item.SetActive(!item.activeSelf);
			}
		}

	}
}
