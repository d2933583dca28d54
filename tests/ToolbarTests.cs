using System.Linq;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Types;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Galmeno.Tests
{
	// J43: exit the program from the toolbar after the confirmation dialog.
	public class ToolbarTests
	{
		static void Click(Component widget) =>
			ExecuteEvents.Execute(widget.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

		[Fact]
		public void ExitQuitsOnlyAfterYesInTheConfirmation()
		{
			var c = TestScene.Start();
			GameObject.Find("toggleFullscreen2D").GetComponent<Toggle>().isOn = true;
			EngineLoop.RunFrame();
			var exit = GameObject.Find("ToolbarUISystem/exitButton").GetComponent<Button>();
			var dialogs = c.Resolve<NotificationSystem>().RegisteredDialogUISystem;
			Click(exit);
			EngineLoop.RunFrame();
			Click(dialogs.GetComponentsInChildren<YesNoDialog>().Single().NoButton);
			Assert.False(Application.QuitRequested);
			Click(exit);
			EngineLoop.RunFrame();
			Click(dialogs.GetComponentsInChildren<YesNoDialog>().Single().YesButton);
			Assert.True(Application.QuitRequested);
		}
	}
}
