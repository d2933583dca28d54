/*
 * Scene installer that binds the inspector-assigned RootCanvas, together with every interface it
 * implements, and the scene's PortalController as single instances.
 */
using System.Diagnostics;
using UnityEngine;
using Zenject;
using Plugins.GalreVik.UI.NestedUI;
using Web;
using Systems;
using Debug = UnityEngine.Debug;

namespace Main.Galmeno.Application.Zen.Installer.Mono.Configurable
{
	public class MainInterfaceInstaller : MonoInstaller<MainInterfaceInstaller>
	{
		[Tooltip("Drag the RootCanvas from the hierarchy here. All CanvasChild will be children of this go")]
		public RootCanvas RootCanvas;
		public Browser Browser;
		public override void InstallBindings()
		{
			InstallFromScene();
		}
		
		
		private void InstallFromScene()
		{
			Container.BindInterfacesAndSelfTo<RootCanvas>().FromInstance(RootCanvas).AsSingle();
			// The PortalController is looked up in the scene hierarchy, so one must exist there
			// for injection to succeed.
			Container.Bind<PortalController>().FromComponentInHierarchy().AsSingle();
		}

		[Conditional("DEBUG_MAININTERACEINSTALLER")]
		private static void Log(string msg)
		{
		}

	}
}
