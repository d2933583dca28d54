// Stand-in for Zenject's installers (Installer, MonoInstaller, ScriptableObjectInstaller), written from the project's calls.
// A context injects each installer (which fills Container) and then calls its InstallBindings.
using UnityEngine;

namespace Zenject
{
	public abstract class InstallerBase : IInstaller
	{
		[Inject]
		DiContainer container;

		protected DiContainer Container => container;

		public virtual bool IsEnabled => true;

		public abstract void InstallBindings();
	}

	public abstract class Installer : InstallerBase
	{
	}

	public abstract class Installer<TDerived> : Installer where TDerived : Installer<TDerived>
	{
		// Makes a TDerived through the container and runs its InstallBindings there.
		public static void Install(DiContainer container)
		{
			container.Instantiate<TDerived>().InstallBindings();
		}
	}

	public class MonoInstallerBase : MonoBehaviour, IInstaller
	{
		[Inject]
		DiContainer container;

		protected DiContainer Container => container;

		public virtual bool IsEnabled => enabled;

		public virtual void InstallBindings()
		{
		}
	}

	public class MonoInstaller : MonoInstallerBase
	{
	}

	public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived>
	{
	}

	public class ScriptableObjectInstallerBase : ScriptableObject, IInstaller
	{
		[Inject]
		DiContainer container;

		protected DiContainer Container => container;

		public virtual bool IsEnabled => true;

		public virtual void InstallBindings()
		{
		}
	}

	public class ScriptableObjectInstaller : ScriptableObjectInstallerBase
	{
	}

	public class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller where TDerived : ScriptableObjectInstaller<TDerived>
	{
	}
}
