using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Zenject;

namespace Galmeno.Tests
{
	// Starts the program as the player does (its installers, scene objects and placeholders), after clearing the last start.
	static class TestScene
	{
		public static DiContainer Start()
		{
			EngineLoop.Attach();
			Clear();
			var container = Program.BuildScene();
			EngineLoop.RunFrames(2);
			return container;
		}

		// The screen point of the floor's (x, z) on the plan: the top view looks down, 20 m high on the screen, 54 px per metre.
		public static Vector2 Plan(float x, float z) => new Vector2(960 + 54 * x, 540 + 54 * z);

		// A press and release on the plan's drag panel at the floor's (x, z): the left button places, selects or deselects,
		// the right one opens the detail view of the item there.
		public static void ClickPlan(float x, float z, bool right = false)
		{
			var panel = GameObject.Find("DragSelectionHandler");
			var e = new PointerEventData(EventSystem.current) { position = Plan(x, z), button = right ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left };
			ExecuteEvents.Execute(panel, e, ExecuteEvents.pointerDownHandler);
			ExecuteEvents.Execute(panel, e, ExecuteEvents.pointerUpHandler);
		}

		// Chooses an option of a dropdown by its text, as the user's pick does.
		public static void Select(string dropdown, string option)
		{
			var d = GameObject.Find(dropdown).GetComponent<TMPro.TMP_Dropdown>();
			d.value = d.options.FindIndex(o => o.text == option);
		}

		// Chooses a catalogue item in the selection view and places it by clicks on the plan at the points; Escape stops placing.
		public static void Place(string category, string subcategory, string item, params float[] xz)
		{
			Select("SelectItemPrefabView/CategoryDropdown", category);
			Select("SelectItemPrefabView/SubcategoryDropdown", subcategory);
			Select("SelectItemPrefabView/ItemPrefabDropdown", item);
			for (int i = 0; i < 100 && !GameObject.Find("PlacementGizmo"); i++)
				EngineLoop.RunFrame(); // until the item is loaded

			for (int i = 0; i < xz.Length; i += 2)
			{
				ClickPlan(xz[i], xz[i + 1]);
				EngineLoop.RunFrames(10); // each await of the loading chain takes a frame
			}
			Input.Press(KeyCode.Escape);
			EngineLoop.RunFrames(2);
		}

		// A click on a button (its path in the scene).
		public static void Click(string button)
		{
			ExecuteEvents.Execute(GameObject.Find(button), new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
			EngineLoop.RunFrames(3);
		}

		// Unloads the rooms and interface scenes and removes the program's objects (not the blank assets), so that tests
		// building their own scene find none of them.
		public static void Clear()
		{
			foreach (var scene in SceneManager.GetAllScenes())
				if (scene.name != "Main")
					SceneManager.UnloadScene(scene);
			foreach (var t in Object.FindObjectsOfType<Transform>(true))
				if (t && !t.parent && t != Placeholders.Assets)
					Object.DestroyImmediate(t.gameObject);
		}
	}
}
