/*
 * Holds the preset that is currently active in a reactive property that starts out empty.
 * SetActive rejects null and Clear resets the value to null. Both force a notification, so
 * OnChange subscribers hear about it even when the same value is set again.
 */
using System;
using JetBrains.Annotations;
using Plugins.Spaghetti.GalreVik.Util.CodeContracts;
using Systems.Persistence.MessagePacks;
using UniRx;

namespace Systems.Persistence.Presets
{
	[UsedImplicitly]
	public class ActivePresetSystem
	{
		private readonly ReactiveProperty<Preset> preset = new ReactiveProperty<Preset>(null);
		public IObservable<Preset> OnChange()
		{
			return preset.AsObservable();
		}

		public Preset Preset => preset.Value;
		public bool HasPreset => Preset != null;

		public void SetActive(Preset preset)
		{
			Requires.NotNull(preset);

			this.preset.SetValueAndForceNotify(preset);
		}

		public void Clear()
		{
			preset.SetValueAndForceNotify(null);
		}
	}
}
