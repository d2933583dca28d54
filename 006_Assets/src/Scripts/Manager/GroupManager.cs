using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Module.SolnelixPlaces.Menu.Controller.SolnelixPlaces.Menu.Controller;
using Plugins.Spaghetti.SolnelixPlaces.Util.SmartKeys;
using Main.Galmeno.Application.Controller;
using Main.Galmeno.Application.Model.Behaviour;
using Main.Galmeno.Application.Model.MeasurementTool;
using Plugins.Spaghetti.SolnelixPlaces.UI.Notifications.Info;
using Plugins.Spaghetti.SolnelixPlaces.UI.Systems;
using Plugins.Spaghetti.SolnelixPlaces.UI.Systems.ScreenSystems;
using Plugins.Spaghetti.SolnelixPlaces.Util;
using Plugins.Spaghetti.SolnelixPlaces.Util.UI;
using Presentation.CustomFloorPlan.Controller.SolnelixPlaces.Menu;
using Zenject;
using Init = Controller.Init;
using Infrastructure.ReactiveBindings;
using Main.Galmeno.Application.Modules.Controllers.SolnelixPlaces.Menu;
using Main.Galmeno.Application.Signaling;
using Plugins.Spaghetti.SolnelixPlaces.UI.Notifications;
using Plugins.Spaghetti.SolnelixPlaces.Util.Attributes;
using Zenject.San;

namespace Manager
{
    public class GroupManager : Reactor, IInitializable, ITickable
    {
        private static List<HashSet<int>> groups = new List<HashSet<int>>();
        private readonly SelectionManager selectionManager;
        private readonly NotificationSystem notificationSystem;
        private InstanceManager instanceManager;

        [Inject]
        private GroupManager(SelectionManager selectionManager, NotificationSystem notificationSystem,
            InstanceManager instanceManager)
        {
            this.selectionManager = selectionManager;
            this.notificationSystem = notificationSystem;
            this.instanceManager = instanceManager;
        }

        public void Initialize()
        {
            Bind(selectionManager.ItemSelected())
                .To(SelectItems);
        }

        private void SelectItems(Item item)
        {
            foreach (var group in groups)
            {
                if (group.Contains(item.InstanceID))
                {
                    foreach (var i in group)
                    {
                        selectionManager.Select(instanceManager[i], false);
                    }
                }
            }
        }

        public void Tick()
        {
            if (SmartKeys.GetDown.Ungroup)
            {
                var groupsToRemove = new List<HashSet<int>>();
                foreach (var selected in selectionManager.selected)
                {
                    foreach (var group in groups)
                    {
                        if (group.Contains(selected) && !groupsToRemove.Contains(group))
                        {
                            groupsToRemove.Add(group);
                        }
                    }
                }

                foreach (var g in groupsToRemove)
                {
                    groups.Remove(g);
                    notificationSystem.CreateDialog(new NotificationInfo
                    {
                        Message = "Gruppe wurde entfernt."
                    });
                }
            }
            else if (SmartKeys.GetDown.Group)
            {
                if (selectionManager.Count > 1)
                {
                    foreach (var selected in selectionManager.selected)
                    {
                        foreach (var group in groups)
                        {
                            if (group.Contains(selected))
                            {
                                notificationSystem.CreateDialog(new ConfirmationDialogInfo
                                {
                                    Message =
                                        "Mindestens ein ausgewähltes Objekt befindet sich bereits in einer Gruppe. Die Gruppe kann nicht erstellt werden, da ein Objekt nur einer Gruppe angehören kann."
                                });
                                return;
                            }
                        }
                    }
                }

                groups.Add(new HashSet<int>(selectionManager.selected));
                notificationSystem.CreateDialog(new NotificationInfo
                {
                    Message = "Gruppe wurde erstellt."
                });
            }
        }
    }
}
