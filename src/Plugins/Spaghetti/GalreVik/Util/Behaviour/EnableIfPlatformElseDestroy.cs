/*
 * When Zenject injects, compares Application.platform with the chosen Os. On a match it activates
 * the GameObject if it is inactive; otherwise it destroys either the whole GameObject or only this
 * component, as Target says. Windows and Osx also match their editors, while WebGl matches only
 * the WebGL player, so in the editor a WebGl object is always destroyed.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Plugins.Spaghetti.GalreVik.Util.Behaviour
{
	public class EnableIfPlatformElseDestroy : MonoBehaviour
	{
		public enum TargetPlatform
		{
			Windows,
			Osx,
			WebGl
		}

		public enum DestructionTarget
		{
			GameObject,
			Component
		}

		public TargetPlatform Os;
		/// <summary>
		/// On a mismatch, GameObject removes the object and its children, while Component removes
		/// only this script and leaves the object as it was.
		/// </summary>
		public DestructionTarget Target = DestructionTarget.GameObject;

		[Inject, UsedImplicitly]
		private void Inject()
		{
			switch (Os)
			{
				case TargetPlatform.Windows:
					CheckWindows();
					break;
				case TargetPlatform.Osx:
					CheckOSX();
					break;
				case TargetPlatform.WebGl:
					CheckWebGl();
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private void CheckWebGl()
		{
			if (Application.platform == RuntimePlatform.WebGLPlayer)
			{
				if (!gameObject.activeSelf)
					gameObject.SetActive(true);
				return;
			}
			Destroy();
		}

		private void CheckOSX()
		{
			if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
			{
				if (!gameObject.activeSelf)
					gameObject.SetActive(true);
				return;
			}
			Destroy();
		}

		private void CheckWindows()
		{
			if (Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.WindowsEditor)
			{
				Destroy();
				return;
			}
			if (!gameObject.activeSelf)
				gameObject.SetActive(true);
		}

		private void Destroy()
		{
			switch (Target)
			{
				case DestructionTarget.GameObject:
					Destroy(gameObject);
					break;
				case DestructionTarget.Component:
					Destroy(this);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
