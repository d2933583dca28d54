using Plugins.Spaghetti.GalreVik.UI.Notifications;
using UnityEngine;
using Xunit;

namespace Galmeno.Tests
{
	// The program's start: every installer runs and the scene's systems are bound and started.
	public class StartTests : System.IDisposable
	{
		public void Dispose() => TestScene.Clear();

		[Fact]
		public void TheProgramStartsThroughItsInstallersTwice()
		{
			for (int i = 0; i < 2; i++)
			{
				var container = TestScene.Start();
				Assert.NotNull(container.Resolve<NotificationSystem>().RegisteredDialogUISystem);
				Assert.NotNull(GameObject.Find("ProjectContext/Avatar"));
			}
			TestScene.Clear();
		}
	}
}
