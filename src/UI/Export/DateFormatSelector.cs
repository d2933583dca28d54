/*
 * A click switches the date pattern between day-month and month-day, and the label and the BP
 * interface's DatePattern are kept in step. The reactive Current holds the choice. Injection seeds
 * Current from the interface and then subscribes, so every later change is written back.
 */
using System;
using Welnotia;
using Infrastructure.ReactiveBindings.UI;
using JetBrains.Annotations;
using Plugins.Spaghetti.GalreVik.Util.Globalization;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace UI.Export
{
    public class DateFormatSelector : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Starts as DMY, which stays in effect when no BP interface is injected.
        /// </summary>
        public ReactiveProperty<DateUtil.Pattern> Current = new ReactiveProperty<DateUtil.Pattern>(DateUtil.Pattern.DMY);
        public TMP_Text TextField;

        [Inject, UsedImplicitly]
        private void Inject([InjectOptional] BpInterface bpInt)
        {
            if (bpInt != null)
            {
                Current.SetValueAndForceNotify(bpInt.DatePattern);
                // ReactiveProperty emits its current value on subscription, so this first writes
                // the seeded pattern back unchanged.
                Current.Subscribe(format => { bpInt.DatePattern = format; })
                    .AddTo(this);
                // Any pattern other than MDY is labelled DD.MM.
                TextField.text = Current.Value == DateUtil.Pattern.MDY ? "MM.DD" : "DD.MM";
            }
            else
                Debug.Log("Do not subscribe because bpInterface is not available");
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Each click flips between DMY and MDY. With no interface, the label and Current still
            // change but the pattern is not stored anywhere.
            switch (Current.Value)
            {
                case DateUtil.Pattern.DMY:
                    Current.SetValueAndForceNotify(DateUtil.Pattern.MDY);
                    TextField.text = "MM.DD";
                    break;
                case DateUtil.Pattern.MDY:
                    Current.SetValueAndForceNotify(DateUtil.Pattern.DMY);
                    TextField.text = "DD.MM";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
