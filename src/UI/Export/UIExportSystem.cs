/*
 * Drives the panel that loads BP events for a date range, lets the user pick an event and a
 * process, and exports process data or an article list as CSV. Zenject injects the services first.
 * Start then wires the buttons, dropdowns and date fields to the interface through UniRx
 * subscriptions tied to this object's lifetime, fills both dates with today, and hides the panel.
 * Six date fields hold A.B.C parts whose meaning as day or month follows the selected date format.
 * Their handlers store the parts in private fields, and the load button turns those into a range.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Welnotia;
using Welnotia.Data.Events;
using Infrastructure.UI.ColumnButton;
using JetBrains.Annotations;
using Manager;
using Plugins.Spaghetti.GalreVik.UI.InputFields;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.Notifications;
using Plugins.Spaghetti.GalreVik.UI.Systems.ScreenSystems;
using Plugins.Spaghetti.GalreVik.Util.Globalization;
using Systems;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Button = UnityEngine.UI.Button;
using Color = UnityEngine.Color;
using Debug = UnityEngine.Debug;
using Dropdown = UnityEngine.UI.Dropdown;
using InputField = UnityEngine.UI.InputField;
using Toggle = UnityEngine.UI.Toggle;

namespace UI.Export
{
    public class UIExportSystem : MonoBehaviour
    {
        public Dropdown ChooseEventDropdown;
        public Button ExportEventDataButton;
        public Button LoadEventsButton;
        public CanvasGroup CanvasGroup;
        public Dropdown ChooseVorgangDropdown;
        public Button ExportArticleListCSV;
        public Toggle BPExportOnOffSwitch;
        public Button BpSettingsButton;
        public GameObject BpSettingsParent;
        public InputField BpServerIPInputField;
        public InputField BpServerLoginNameInputField;
        public InputField BpServerLoginPWInputField;
        public RangedIntegerInputField BpServerPortInputField;
        public Button BpSettingsConnect;
        /// <summary>
        /// Start gives its color, with alpha scaled by 0.15, to the article list as its background
        /// color.
        /// </summary>
        private Color origUITextCol;
        public BpArticleList BpArticleListUI;
        public UnityEngine.UI.Button BpArticleListButton;

        [Tooltip("Drag the left most from date A-inputfield here for a date A.B.C")]
        public RangedIntegerInputField DateFromAInputField;

        [Tooltip("Drag the center from date B-inputfield here for a date A.B.C")]
        public RangedIntegerInputField DateFromBInputField;

        [Tooltip("Drag the right most from date C-inputfield here for a date A.B.C")]
        public RangedIntegerInputField DateFromCInputField;

        [Tooltip("Drag the left most to date A-inputfield here for a date A.B.C")]
        public RangedIntegerInputField DateToAInputField;

        [Tooltip("Drag the center to date B-inputfield here for a date A.B.C")]
        public RangedIntegerInputField DateToBInputField;

        [Tooltip("Drag the right most to date C-inputfield here for a date A.B.C")]
        public RangedIntegerInputField DateToCInputField;


        /// <summary>
        /// This is an optional binding. When it is absent, Start returns at once, so none of the
        /// controls are wired and the panel is not hidden.
        /// </summary>
        private BpInterface bpInterface;
        private ExportManager exportManager;
        /// <summary>
        /// These are the date parts for the range. The A/B/C field handlers write them according to
        /// the date format, and they are read only when the load button builds the DateTime pair.
        /// </summary>
        private int dateFromDay;
        private int dateFromMonth;
        private int dateFromYear;
        private int dateToDay;
        private int dateToMonth;
        private int dateToYear;
        private InstanceManager instanceManager;

        [Tooltip("Add the DateFormatSelector used to toggle DD.MM/MM.DD")]
        public DateFormatSelector DateFormatSelectorToggle;

        private NotificationSystem notificationSystem;
        private DetailViewSystem detailViewSystem;
        private ScreenSystem screenSystem;
        private ColumnButtonSystem columnSystem;

        /// <summary>
        /// Zenject calls this before Start. BpInterface may stay null because it is injected as
        /// optional. The other services are required bindings.
        /// </summary>
        [Inject]
        [UsedImplicitly]
        private void Inject([InjectOptional] BpInterface bpInt, InstanceManager instanceMgr, NotificationSystem notificationSys, DetailViewSystem detailViewSys, ExportManager exportManager, ScreenSystem screenSystem)
        {
            bpInterface = bpInt;
            instanceManager = instanceMgr;
            notificationSystem = notificationSys;
            detailViewSystem = detailViewSys;
            this.exportManager = exportManager;
            this.screenSystem = screenSystem;
        }

        private void Start()
        {
            if (bpInterface == null)
            {
                return;
            }

            // The subscriptions come before the fields are filled so that the forced notifications
            // below reach the handlers and seed the stored date parts.
            DateFromAInputField.IntegerValue.Subscribe(OnFromDateAValueChanged).AddTo(this);
            DateFromBInputField.IntegerValue.Subscribe(OnFromDateBValueChanged).AddTo(this);
            DateFromCInputField.IntegerValue.Subscribe(OnFromDateCValueChanged).AddTo(this);
            DateToAInputField.IntegerValue.Subscribe(OnToDateAValueChanged).AddTo(this);
            DateToBInputField.IntegerValue.Subscribe(OnToDateBValueChanged).AddTo(this);
            DateToCInputField.IntegerValue.Subscribe(OnToDateCValueChanged).AddTo(this);

            var now = DateTime.Now;
            var day = now.Day;
            var month = now.Month;
            var year = now.Year;

            // Both dates start as today, written as day, month and year into A, B and C. The text
            // sets what the user sees, and the forced notifications below update the stored parts
            // even when a value is unchanged.
            DateFromAInputField.GetComponent<InputField>().text = $"{day}";
            DateFromBInputField.GetComponent<InputField>().text = $"{month}";
            DateFromCInputField.GetComponent<InputField>().text = $"{year}";

            DateToAInputField.GetComponent<InputField>().text = $"{day}";
            DateToBInputField.GetComponent<InputField>().text = $"{month}";
            DateToCInputField.GetComponent<InputField>().text = $"{year}";

            DateFromAInputField.IntegerValue.SetValueAndForceNotify(day);
            DateFromBInputField.IntegerValue.SetValueAndForceNotify(month);
            DateFromCInputField.IntegerValue.SetValueAndForceNotify(year);

            DateToAInputField.IntegerValue.SetValueAndForceNotify(day);
            DateToBInputField.IntegerValue.SetValueAndForceNotify(month);
            DateToCInputField.IntegerValue.SetValueAndForceNotify(year);

            // Each new event list rebuilds the event dropdown and clears the article list.
            bpInterface.Events.Subscribe(OnLoadedEventsChanged).AddTo(this);

            bpInterface.OnProcessListChanged.Subscribe(OnLoadedProcessesChanged).AddTo(this);

            // Each emission of Event rebuilds the article list UI.
            bpInterface.Event.Subscribe(_ => { BpArticleListUI.Create(); }).AddTo(this);

            LoadEventsButton.OnClickAsObservable().Subscribe(_ =>
            {
                // The fields are clamped first, then each day is capped at its month's length. For
                // example, day 31, month 2 and year 2023 give a start of 28.02.2023, so the
                // DateTime constructor is not handed a day past the month's end.
                UpdateInputFields();

                bpInterface.LoadEvents(new DateTime(dateFromYear, dateFromMonth, Math.Min(dateFromDay, DateTime.DaysInMonth(dateFromYear, dateFromMonth))),
                    new DateTime(dateToYear, dateToMonth, Math.Min(dateToDay, DateTime.DaysInMonth(dateToYear, dateToMonth))));
            }).AddTo(this);

            ExportEventDataButton.OnClickAsObservable().Subscribe(_ =>
            {
                // A process index must be selected before anything is exported. Otherwise a dialog
                // reports the missing selection.
                if (ChooseVorgangDropdown.value < 0)
                {
                    notificationSystem.CreateDialog(Notifications.BpConnect.ErrorExportNoProcessSelected);
                    return;
                }

                bpInterface.ExportProcess();
            }).AddTo(this);

            ExportArticleListCSV.OnClickAsObservable().Subscribe(_ => { bpInterface.ExportAsCSV(); }).AddTo(this);

            BpSettingsButton.OnClickAsObservable().Subscribe(_ => { SwitchSettingsWindow(); }).AddTo(this);
            BpSettingsConnect.OnClickAsObservable().Subscribe(_ => { OnClickConnect(); }).AddTo(this);

            // Toggles the article list and always hides the detail view, whether the list was
            // opened or closed.
            BpArticleListButton.OnClickAsObservable().Subscribe(_ =>
            {
                SwitchBpArticleList();
                detailViewSystem.Hide();
            }).AddTo(this);

            // This is looked up once. The toggle handler below uses it to show or hide the column
            // background.
            columnSystem = (ColumnButtonSystem)FindObjectOfType(typeof(ColumnButtonSystem));

            // Shows the column background when switched off and hides it when switched on. It then
            // flips this panel's active state rather than setting it from value.
            BPExportOnOffSwitch.OnValueChangedAsObservable().Subscribe((bool value) =>
            {
                SetOpacity();

                if (!value)
                {
                    columnSystem.ShowBgr();
                }
                else
                {
                    columnSystem.HideBgr();
                }

                gameObject.SetActive(!gameObject.activeSelf);
            }).AddTo(this);

            // Dropdown indices go straight to the interface as the selected event and process.
            ChooseEventDropdown.onValueChanged.AsObservable().Subscribe(bpInterface.SelectEvent).AddTo(this);
            ChooseVorgangDropdown.onValueChanged.AsObservable().Subscribe(bpInterface.SelectProcess).AddTo(this);

            // The whole panel is blocked while any network operation runs. It becomes interactive
            // again only when the count returns to zero.
            bpInterface.RunningNetworkOperations
                .Subscribe((int count) => { CanvasGroup.interactable = count == 0; }).AddTo(this);

            bpInterface.OnProcessArticleListChanged
                .Subscribe((System.Collections.Generic.List<AlvaVoEventProcessArticle> list) =>
                {
                    BpArticleListUI.Create();
                }).AddTo(this);

            // Uses origUITextCol at 15% of its alpha, so an alpha of 1 gives 0.15.
            BpArticleListUI.OrigBgrListImgCol = new Color(origUITextCol.r, origUITextCol.g, origUITextCol.b, origUITextCol.a * 0.15f);


            // A format change resets the field ranges and redraws the dropdowns with the new
            // pattern.
            DateFormatSelectorToggle.Current
                .Subscribe(OnDateFormatChanged)
                .AddTo(this);

            // The panel stays hidden until the BP toggle flips it on.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Asks all six date fields to Clamp. This runs after a format change alters their Max and
        /// before a load reads the stored parts.
        /// </summary>
        private void UpdateInputFields()
        {
            DateFromAInputField.Clamp();
            DateFromBInputField.Clamp();
            DateFromCInputField.Clamp();
            DateToAInputField.Clamp();
            DateToBInputField.Clamp();
            DateToCInputField.Clamp();
        }

        /// <summary>
        /// In fullscreen, hides the panel for the 3D screen type and shows it for any other type.
        /// Outside fullscreen it leaves the panel unchanged.
        /// </summary>
        private void CheckState(bool isFullscreen)
        {
            if (!isFullscreen)
            {
                return;
            }

            if (screenSystem.ScreenType == FullscreenType.ThreeD)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Field C is the year in both supported patterns, and any other pattern throws.
        /// </summary>
        private void OnToDateCValueChanged(int value)
        {
            var format = DateFormatSelectorToggle.Current.Value;
            switch (format)
            {
                case DateUtil.Pattern.DMY:
                case DateUtil.Pattern.MDY:
                    dateToYear = value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Field B is the month in DMY and the day in MDY.
        /// </summary>
        private void OnToDateBValueChanged(int value)
        {
            var format = DateFormatSelectorToggle.Current.Value;
            switch (format)
            {
                case DateUtil.Pattern.DMY:
                    dateToMonth = value;
                    break;
                case DateUtil.Pattern.MDY:
                    dateToDay = value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Field A is the day in DMY and the month in MDY, the mirror of field B.
        /// </summary>
        private void OnToDateAValueChanged(int value)
        {
            var format = DateFormatSelectorToggle.Current.Value;
            switch (format)
            {
                case DateUtil.Pattern.DMY:
                    dateToDay = value;
                    break;
                case DateUtil.Pattern.MDY:
                    dateToMonth = value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Uses the same mapping as the to-date handlers, but writes the from-date parts.
        /// </summary>
        private void OnFromDateCValueChanged(int value)
        {
            var format = DateFormatSelectorToggle.Current.Value;
            switch (format)
            {
                case DateUtil.Pattern.DMY:
                case DateUtil.Pattern.MDY:
                    dateFromYear = value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Field B of the from-date is the month in DMY and the day in MDY.
        /// </summary>
        private void OnFromDateBValueChanged(int value)
        {
            var format = DateFormatSelectorToggle.Current.Value;
            switch (format)
            {
                case DateUtil.Pattern.DMY:
                    dateFromMonth = value;
                    break;
                case DateUtil.Pattern.MDY:
                    dateFromDay = value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Field A of the from-date is the day in DMY and the month in MDY.
        /// </summary>
        private void OnFromDateAValueChanged(int value)
        {
            var format = DateFormatSelectorToggle.Current.Value;
            switch (format)
            {
                case DateUtil.Pattern.DMY:
                    dateFromDay = value;
                    break;
                case DateUtil.Pattern.MDY:
                    dateFromMonth = value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Gives the day field a Max of 31 and the month field a Max of 12 in the chosen order, and
        /// leaves the year fields alone. It then clamps the fields and rebuilds the dropdowns,
        /// whose labels use the interface's DatePattern. Stored parts are not swapped here; they
        /// change only when a field emits a new value.
        /// </summary>
        private void OnDateFormatChanged(DateUtil.Pattern format)
        {
            switch (format)
            {
                case DateUtil.Pattern.DMY:
                    DateFromAInputField.Max = 31;
                    DateFromBInputField.Max = 12;
                    DateToAInputField.Max = 31;
                    DateToBInputField.Max = 12;
                    break;
                case DateUtil.Pattern.MDY:
                    DateFromAInputField.Max = 12;
                    DateFromBInputField.Max = 31;
                    DateToAInputField.Max = 12; 
                    DateToBInputField.Max = 31;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(format), format, null);
            }

            UpdateInputFields();
            UpdateDropdowns();
        }

        /// <summary>
        /// Rebuilds both dropdowns from the interface's current lists, which also clears the
        /// article list.
        /// </summary>
        private void UpdateDropdowns()
        {
            OnLoadedEventsChanged(bpInterface.Events.Value);
            OnLoadedProcessesChanged(bpInterface.CurrentProcessList);
        }


        /// <summary>
        /// Checks IP, port, user name and password in that order, and shows a dialog only for the
        /// first one that is missing. Connect is called only when all four are present.
        /// </summary>
        private void OnClickConnect()
        {
            if (string.IsNullOrEmpty(BpServerIPInputField.text))
            {
                notificationSystem.CreateDialog(Notifications.Network.MissingIP);
                return;
            }

            if (!BpServerPortInputField.IntegerValue.HasValue)
            {
                notificationSystem.CreateDialog(Notifications.Network.MissingPort);
                return;
            }

            if (string.IsNullOrEmpty(BpServerLoginNameInputField.text))
            {
                notificationSystem.CreateDialog(Notifications.Credentials.MissingUsername);
                return;
            }

            if (string.IsNullOrEmpty(BpServerLoginPWInputField.text))
            {
                notificationSystem.CreateDialog(Notifications.Credentials.MissingPassword);
                return;
            }

            bpInterface.Connect(
                BpServerIPInputField.text, BpServerPortInputField.IntegerValue.Value,
                BpServerLoginNameInputField.text, BpServerLoginPWInputField.text);
        }

        /// <summary>
        /// Replaces all options with the events formatted by DatePattern, selects the first one
        /// when there is at least one, and clears the article list. An empty list leaves the
        /// dropdown without options.
        /// </summary>
        private void OnLoadedEventsChanged(System.Collections.Generic.IReadOnlyList<AlvaVoEvent> events)
        {
            ChooseEventDropdown.ClearOptions();
            ChooseEventDropdown.AddOptions(
                events
                    .Select(e => e.ToString(bpInterface.DatePattern))
                    .ToList()
            );

            if (events.Count > 0)
            {
                ChooseEventDropdown.value = 0;
            }

            BpArticleListUI.Clear();
        }

        /// <summary>
        /// Rebuilds the process options the same way, but unlike the event list it sets no
        /// selection index.
        /// </summary>
        private void OnLoadedProcessesChanged(System.Collections.Generic.IReadOnlyList<AlvaVoEventProcess> processes)
        {
            ChooseVorgangDropdown.ClearOptions();
            ChooseVorgangDropdown.AddOptions(
                processes
                    .Select(e => e.ToString(bpInterface.DatePattern))
                    .ToList()
            );

            BpArticleListUI.Clear();
        }

        /// <summary>
        /// Flips the article list's current active state.
        /// </summary>
        private void SwitchBpArticleList()
        {
            SwitchBpArticleList(!BpArticleListUI.gameObject.activeSelf);
        }

        /// <summary>
        /// Public entry for showing or hiding the article list. It does nothing when no list is
        /// assigned.
        /// </summary>
        public void SwitchBpArticleList(bool isOn)
        {
            if (BpArticleListUI == null)
            {
                return;
            }

            BpArticleListUI.gameObject.SetActive(isOn);
        }

        /// <summary>
        /// Toggles the server settings panel.
        /// </summary>
        private void SwitchSettingsWindow()
        {
            BpSettingsParent.SetActive(!BpSettingsParent.activeSelf);
        }

        private void SetOpacity()
        {
        }



        /// <summary>
        /// Calls to this method are dropped unless the DEBUG_UIEXPORTSYSTEM symbol is defined.
        /// </summary>
        [Conditional("DEBUG_UIEXPORTSYSTEM")]
        private static void Log(string msg)
        {
        }
    }
}
