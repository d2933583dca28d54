using System.Collections.Generic;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Info;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Galmeno.Tests
{
	// J42: notifications, dialogs, tooltips and the help window, from the program's start.
	public class NotificationTests : System.IDisposable
	{
		readonly NotificationSystem notifications;
		readonly DialogUISystem dialogs;

		public NotificationTests()
		{
			notifications = TestScene.Start().Resolve<NotificationSystem>();
			dialogs = notifications.RegisteredDialogUISystem;
		}

		public void Dispose() => TestScene.Clear();

		[Fact]
		public void AYesNoDialogRunsTheYesActionOnlyWhenYesIsClicked()
		{
			var answers = new List<string>();
			notifications.CreateDialog(new YesNoDialogInfo { Message = "Delete all?", YesAction = () => answers.Add("yes"), NoAction = () => answers.Add("no"), Modal = true });
			EngineLoop.RunFrame();
			Assert.True(dialogs.BlockingMask.activeSelf);
			var dialog = dialogs.GetComponentInChildren<Plugins.Spaghetti.GalreVik.UI.Notifications.Types.YesNoDialog>();
			Assert.Equal("Delete all?", dialog.Text.text);

			ExecuteEvents.Execute(dialog.YesButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

			Assert.Equal(new[] { "yes" }, answers);
			Assert.False(dialogs.BlockingMask.activeSelf);
			Assert.False(dialog.gameObject.activeSelf);
		}

		[Fact]
		public void TheHelpKeyTogglesTheHelpWindow()
		{
			notifications.SetHelpWindowActive(false);
			dialogs.LoadingPage.SetActive(true);
			Assert.False(dialogs.HelperWindowActive());
			Input.Press(KeyCode.F1);
			EngineLoop.RunFrames(2);
			Assert.True(dialogs.HelperWindowActive());
			Input.Press(KeyCode.F1);
			EngineLoop.RunFrames(2);
			Assert.False(dialogs.HelperWindowActive());
		}

	}
}
