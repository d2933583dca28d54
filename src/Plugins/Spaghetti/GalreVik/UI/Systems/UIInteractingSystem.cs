/*
 * Reports whether the user is typing in an input field or using a dropdown in any loaded scene.
 * Legacy and TextMeshPro input fields and dropdowns are collected into sets on every scene load or
 * unload. LateTick re-evaluates them once per frame and caches the result that IsInteracting
 * returns.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using JetBrains.Annotations;
using System.Linq;
using Kamgam.SettingsGenerator;

namespace Plugins.Spaghetti.GalreVik.UI.Systems
{
	[UsedImplicitly]
	public class UIInteractingSystem : IInitializable, ILateTickable
	{
		private readonly HashSet<InputField> inputFields = new HashSet<InputField>();
		private readonly HashSet<Dropdown> dropdowns = new HashSet<Dropdown>();
		private readonly HashSet<TMP_InputField> tmpInputFields = new HashSet<TMP_InputField>();
		private readonly HashSet<TMP_Dropdown> tmpDropdowns = new HashSet<TMP_Dropdown>();
		
		private bool? isInteracting;

		public void Initialize()
		{
			SceneManager.sceneLoaded += OnSceneLoaded;
			SceneManager.sceneUnloaded += OnSceneUnloaded;
		}

		public void LateTick()
		{
			// IsInteracting therefore reflects the state as of the last LateTick, not the current
			// moment.
			isInteracting = CheckSelectables();
		}

		public void GetComponentsOfTypeSelectable()
		{
			inputFields.Clear();
			dropdowns.Clear();
			tmpInputFields.Clear();
			tmpDropdowns.Clear();

			for (int si = 0; si < SceneManager.sceneCount; ++si)
			{
				Scene scene = SceneManager.GetSceneAt(si);
				if(!scene.isLoaded) continue;

				foreach (GameObject go in scene.GetRootGameObjects())
				{
					// Passing true includes inactive objects, so controls shown later are already
					// tracked; the sets drop duplicates.
					foreach (InputField component in go.GetComponentsInChildren<InputField>(true))
					{
						inputFields.Add(component);
					}
					
					foreach (Dropdown component in go.GetComponentsInChildren<Dropdown>(true))
					{
						dropdowns.Add(component);
					}
					
					foreach (TMP_InputField component in go.GetComponentsInChildren<TMP_InputField>(true))
					{
						tmpInputFields.Add(component);
					}
					
					foreach (TMP_Dropdown component in go.GetComponentsInChildren<TMP_Dropdown>(true))
					{
						// TMP dropdowns that carry a DropDownUGUIResolver are left out of the
						// check.
						if(component.GetComponent<DropDownUGUIResolver>()) continue;
						tmpDropdowns.Add(component);
					}
				}
			}
		}

		private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			GetComponentsOfTypeSelectable();
		}

		private void OnSceneUnloaded(Scene scene)
		{
			GetComponentsOfTypeSelectable();
		}

		private bool CheckSelectables()
		{
			if(inputFields.Any(i => i.isFocused)) return true;

			if(DropdownCheck()) return true;

			if(tmpInputFields.Any(i => i.isFocused)) return true;

			// A dropdown counts as in use when its transform has any child count other than 3.
			if(tmpDropdowns.Any(d => d != null && d.transform.childCount != 3)) return true;

			return false;
		}

		private bool DropdownCheck()
		{
			foreach(Dropdown d in dropdowns)
			{
				if(d == null) continue;
				if(d.transform.childCount != 3)
				{
					return true;
				}
			}

			return false;
		}

		public bool IsInteracting
		{
			get
			{
				// Before the first LateTick the value is null, so it is computed on demand.
				if(!isInteracting.HasValue)
				{
					isInteracting = CheckSelectables();
				}
				return isInteracting.Value;
			}
		}
	}
}
