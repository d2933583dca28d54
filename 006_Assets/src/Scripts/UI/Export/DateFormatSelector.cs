using System;
using Welnotia;
using Infrastructure.ReactiveBindings.UI;
using JetBrains.Annotations;
using Plugins.Galmeno.GoinPlaces.Util.Extensions;
using Plugins.Galmeno.GoinPlaces.Util.Globalization;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace UI.Export
{
    public class DateFormatSelector : MonoBehaviour, IPointerClickHandler
    {
        public ReactiveProperty<DateUtil.Pattern> Current = new ReactiveProperty<DateUtil.Pattern>(DateUtil.Pattern.DdMmYyyy);
        public TMP_Text TextField;

        [Inject, UsedImplicitly]
        private void Inject([InjectOptional] BpInterface bpInt)
        {
            if (bpInt != null)
            {
                Current.Subscribe(format => { bpInt.DatePattern = format; })
                    .AddTo(this);
                Current.SetValueAndForceNotify(bpInt.DatePattern);
            }
            else
                Debug.Log("Do not subscribe because bpInterface is not available");
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            switch (Current.Value)
            {
                case DateUtil.Pattern.DdMmYyyy:
                    Current.SetValueAndForceNotify(DateUtil.Pattern.MMdd_Number_2Digit);
                    TextField.text = "MM.DD";
                    break;
                case DateUtil.Pattern.MMdd_Number_2Digit:
                    Current.SetValueAndForceNotify(DateUtil.Pattern.DdMmYyyy);
                    TextField.text = "DD.MM";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
