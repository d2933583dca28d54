/*
 * Lets the user turn seated persons on or off for every selected table seat. One toggle is bound
 * once in Bind and drives each selected seat, after which a scene-wide count may raise a
 * performance dialog. UpdateVisibility mirrors the state of the shown seat without firing the
 * toggle's handler.
 */
using Main.Galmeno.Application.Model.Behaviour;
using Manager;
using Model.Behaviour;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Info;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Zenject;

namespace Systems.DetailItemSubViews
{
    public class SeatDetailSubView : DetailItemSubView
    {
        public Toggle PersonToggle;

        private SelectionManager selectionManager;
        private NotificationSystem notificationSystem;

        [Inject]
        private void Inject(SelectionManager selectionManager, NotificationSystem notificationSystem)
        {
            this.selectionManager = selectionManager;
            this.notificationSystem = notificationSystem;
        }

        public override bool CheckVisibility<T>(Item _item)
        {
            // The generic type is ignored. The view appears only for items that have a TableSeat
            // whose CanPlacePerson is true.
            return _item.GetComponent<TableSeat>() && _item.GetComponent<TableSeat>().CanPlacePerson;
        }

        public override void Bind()
        {
            // The change applies to the whole selection, not only the shown item. Selected items
            // without a seat that can hold a person are skipped.
            PersonToggle.OnValueChangedAsObservable().Subscribe(b =>
            {
                foreach (var preview in selectionManager.SelectedItems())
                {
                    var seat = preview.GetComponent<TableSeat>();
                    if (seat && seat.CanPlacePerson)
                    {
                        if (b)
                        {
                            seat.SwitchOnRandomSittingPerson();
                        }
                        else
                        {
                            seat.SwitchOffPersons();
                        }
                    }
                }

                // Counts the occupied seats across the entire scene after every toggle change, in
                // either direction. With 100 or more seats occupied, a dialog opens each time the
                // toggle changes.
                if (FindObjectsByType<TableSeat>(FindObjectsSortMode.None).ToList().Where(s => s.PersonOnIndex() > 0).Count() >= 100)
                {
                    notificationSystem.CreateDialog(new ConfirmationDialogInfo
                    {
                        Title = "Performance Warnung",
                        Message = "Wenn Sie zu viele Personen zuweisen, kann das die Performance beinflussen."
                    });
                }
            });
        }

        public override void UpdateVisibility(Item _item, System.Collections.Generic.List<Item> previewItems)
        {
            base.UpdateVisibility(_item, previewItems);

            var seat = _item.GetComponent<TableSeat>();

            // SetIsOnWithoutNotify keeps this refresh from re-running the subscription in Bind,
            // which would otherwise re-randomise or clear persons.
            PersonToggle.SetIsOnWithoutNotify(seat.PersonOnIndex() > 0);
        }

    }

}
