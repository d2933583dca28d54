using JetBrains.Annotations;
using Plugins.Spaghetti.GalreVik.Util.SemVer;
using TMPro;
using UnityEngine;
using Zenject;

namespace Plugins.Spaghetti.GalreVik.UI.UpdateVersion
{
	[RequireComponent(typeof(TextMeshProUGUI))]
	public class UpdateVersion : MonoBehaviour
	{
		private Infrastructure.LoginAuthentication.Licensing.License license;

		[Inject]
		public void Inject(Infrastructure.LoginAuthentication.Licensing.License license)
		{
			this.license = license;
		}

		private void Start()
		{
			var text = gameObject.GetComponent<TextMeshProUGUI>();
			var version = SemanticVersion.Current;
			text.text = version.Revision == 0
				? $"{version.Major}.{version.Minor}.{version.Build}"
				: $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision}";

			// Removes only this component once the text is set; the label and its text stay.
			Destroy(this);
		}
	}
}
