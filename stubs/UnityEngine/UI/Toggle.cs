// Stand-in for UnityEngine.UI.Toggle and ToggleGroup: isOn fires onValueChanged when the value changes; a click
// or submit flips it; in a group, turning one toggle on turns the others off, and without allowSwitchOff the
// last toggle that is on cannot be turned off.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public partial class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] ToggleGroup m_Group;
		[SerializeField] bool m_IsOn;

		// Runtime listeners are not copied to a clone (as in Unity).
		[NonSerialized] public ToggleEvent onValueChanged = new ToggleEvent();

		protected Toggle() { }

		public ToggleGroup group
		{
			get => m_Group;
			set
			{
				if (m_Group == value)
					return;
				if (m_Group != null)
					m_Group.UnregisterToggle(this);
				m_Group = value;
				if (m_Group != null && IsActive())
				{
					m_Group.RegisterToggle(this);
					if (m_IsOn)
						m_Group.NotifyToggleOn(this);
				}
			}
		}

		public bool isOn
		{
			get => m_IsOn;
			set => Set(value);
		}

		public void SetIsOnWithoutNotify(bool value) => Set(value, false);

		bool InActiveGroup => m_Group != null && m_Group.isActiveAndEnabled && IsActive();

		// Internal (Unity keeps it to itself; the project calls it through UISetExtensions): sets isOn and,
		// when sendCallback, fires onValueChanged if the value changed.
		internal void Set(bool value, bool sendCallback = true)
		{
			if (m_IsOn == value)
				return;
			if (!value && InActiveGroup && !m_Group.allowSwitchOff && !m_Group.AnyOtherToggleOn(this))
				return;
			m_IsOn = value;
			if (value && InActiveGroup)
				m_Group.NotifyToggleOn(this, sendCallback);
			if (sendCallback)
				onValueChanged.Invoke(m_IsOn);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (m_Group != null)
				m_Group.RegisterToggle(this);
		}

		protected override void OnDisable()
		{
			if (m_Group != null)
				m_Group.UnregisterToggle(this);
			base.OnDisable();
		}

		void InternalToggle()
		{
			if (!IsActive() || !IsInteractable())
				return;
			isOn = !isOn;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			InternalToggle();
		}

		public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		[NonSerialized] readonly List<Toggle> m_Toggles = new List<Toggle>();

		protected ToggleGroup() { }

		public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

		protected override void Start()
		{
			EnsureValidState();
			base.Start();
		}

		protected override void OnEnable()
		{
			EnsureValidState();
			base.OnEnable();
		}

		public void RegisterToggle(Toggle toggle)
		{
			if (!m_Toggles.Contains(toggle))
				m_Toggles.Add(toggle);
		}

		public void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);

		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			if (toggle == null || !m_Toggles.Contains(toggle))
				throw new ArgumentException($"Toggle {toggle} is not part of ToggleGroup {this}");
			foreach (var other in m_Toggles.ToArray())
			{
				if (other == toggle)
					continue;
				if (sendCallback)
					other.isOn = false;
				else
					other.SetIsOnWithoutNotify(false);
			}
		}

		internal bool AnyOtherToggleOn(Toggle toggle) => m_Toggles.Any(t => t != toggle && t.isOn);

		public bool AnyTogglesOn() => m_Toggles.Any(t => t.isOn);

		// Without allowSwitchOff, one toggle of the group is on: the first if none is, the first that is if several are.
		public void EnsureValidState()
		{
			if (m_Toggles.Count == 0)
				return;
			if (!m_AllowSwitchOff && !AnyTogglesOn())
			{
				m_Toggles[0].isOn = true;
				NotifyToggleOn(m_Toggles[0]);
			}
			var on = m_Toggles.Where(t => t.isOn).ToList();
			if (on.Count > 1)
				NotifyToggleOn(on[0]);
		}
	}
}
