/*
 * Binds the project settings form to the current event in ActiveEvent in both directions and saves
 * through ProjectSystem. Each input field's edits are written straight into activeEvent.Event as
 * raw text, with no parsing of dates, times or Pax. When ActiveEvent reports a new event,
 * UpdateProjectFields fills the fields from it. The subscriptions are created from the injection
 * method, so they exist only once Zenject has supplied both dependencies, and AddTo ties them to
 * this GameObject's lifetime.
 */
using System;
using JetBrains.Annotations;
using Systems.Persistence;
using Systems.Persistence.MessagePacks;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UI.Settings.SettingDialogs
{
    public class ProjectSettingsDialog : MonoBehaviour
    {
        public InputField CustomerNameInputField;
        public InputField DateFromInputField;
        public InputField DateToInputField;
        public InputField TimeFromInputField;
        public InputField TimeToInputField;
        public InputField EventNameInputField;
        public InputField PaxInputField;
        public InputField ContactNameInputField;
        public InputField ContactPhoneInputField;
        public Button SaveButton;
        private ActiveEvent activeEvent;

        private ProjectSystem projectSystem;

        [Inject, UsedImplicitly]
        private void Inject(ActiveEvent e, ProjectSystem projectSystem)
        {
            activeEvent = e;
            this.projectSystem = projectSystem;
            // Must run after the two assignments above, since the subscriptions dereference
            // activeEvent and projectSystem.
            Subscribe();
        }


        private void Subscribe()
        {
            CustomerNameInputField.OnValueChangedAsObservable()
                .Subscribe(text => { activeEvent.Event.CustomerName = text; })
                .AddTo(this);

            DateFromInputField.OnValueChangedAsObservable()
                .Subscribe(text => { activeEvent.Event.DateFrom = text; })
                .AddTo(this);

            DateToInputField.OnValueChangedAsObservable()
                .Subscribe(text => { activeEvent.Event.DateTo = text; })
                .AddTo(this);

            TimeFromInputField.OnValueChangedAsObservable()
                .Subscribe(text => { activeEvent.Event.TimeFrom = text; })
                .AddTo(this);

            TimeToInputField.OnValueChangedAsObservable()
                .Subscribe(text => { activeEvent.Event.TimeTo = text; })
                .AddTo(this);

            EventNameInputField.OnValueChangedAsObservable()
                .Subscribe(text => { activeEvent.Event.EventName = text; })
                .AddTo(this);

            PaxInputField.OnValueChangedAsObservable()
                .Subscribe(text => { activeEvent.Event.Pax = text; })
                .AddTo(this);

            ContactNameInputField.OnValueChangedAsObservable()
                .Subscribe(text => { activeEvent.Event.ContactName = text; })
                .AddTo(this);

            ContactPhoneInputField.OnValueChangedAsObservable()
                .Subscribe(text => { activeEvent.Event.ContactPhone = text; })
                .AddTo(this);

            activeEvent.OnEventChanged
                .Subscribe(UpdateProjectFields)
                .AddTo(this);

            // The button passes no data; by the time it is clicked, every field edit has already
            // been written into activeEvent.Event.
            SaveButton.OnClickAsObservable()
                .Subscribe(_ => { projectSystem.Save(); })
                .AddTo(this);
        }


        /// <summary>
        /// Assigning InputField.text raises each field's value-change stream when the text differs,
        /// so the subscriptions in Subscribe copy the same values back into activeEvent.Event as
        /// the fields are filled in.
        /// </summary>
        public void UpdateProjectFields(global::Systems.Persistence.MessagePacks.Event e)
        {
            CustomerNameInputField.text = e.CustomerName;
            DateFromInputField.text = e.DateFrom;
            DateToInputField.text = e.DateTo;
            TimeFromInputField.text = e.TimeFrom;
            TimeToInputField.text = e.TimeTo;
            EventNameInputField.text = e.EventName;
            PaxInputField.text = e.Pax;
            ContactNameInputField.text = e.ContactName;
            ContactPhoneInputField.text = e.ContactPhone;
        }
    }
}
