/*
 * Lets the user group selected items so that they are selected together. Group membership is kept
 * as sets of instance IDs. Selecting any member selects every member of its group, and hotkeys
 * create or remove groups with a notification dialog. The group list is static, so all instances
 * share it and it lasts as long as the type is loaded.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Plugins.Spaghetti.GalreVik.Util.SmartKeys;
using Main.Galmeno.Application.Model.Behaviour;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Info;
using Plugins.Spaghetti.GalreVik.UI.Systems;
using Plugins.Spaghetti.GalreVik.UI.Systems.ScreenSystems;
using Zenject;
using Infrastructure.ReactiveBindings;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.Spaghetti.GalreVik.Util.Attributes;
using Zenject.San;

namespace Manager
{
    public class GroupManager : Reactor, IInitializable, ITickable
    {
        /// <summary>
        /// Each set holds instance IDs; Tick refuses to create a group that includes an ID already
        /// in a set, so an ID belongs to at most one group.
        /// </summary>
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
            // Every selection event passes the selected item here, which then selects the rest of
            // its group.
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
                        // Members are looked up by instance ID; the indexer returns null for an ID
                        // that is no longer registered.
                        selectionManager.Select(instanceManager[i], false);
                    }
                }
            }
        }

        public void Tick()
        {
            if (SmartKeys.GetDown.Ungroup)
            {
                // Groups are collected first and removed afterwards, because removing from groups
                // while iterating it would throw; the Contains check keeps a group from being
                // listed twice when several of its members are selected.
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
                    // One dialog is shown per removed group, so ungrouping two groups at once
                    // shows two messages.
                    groups.Remove(g);
                    notificationSystem.CreateDialog(new NotificationInfo
                    {
                        Message = "Gruppe wurde entfernt."
                    });
                }
            }
            else if (SmartKeys.GetDown.Group)
            {
                // With fewer than two selected items, nothing is created and no message is shown.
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
                                // Aborts at the first overlap, so no group is created at all.
                                return;
                            }
                        }
                    }
                }
                else
                {
                    return;
                }

                // Copies the current selection into a new set; later selection changes do not
                // alter the group.
                groups.Add(new HashSet<int>(selectionManager.selected));
                notificationSystem.CreateDialog(new NotificationInfo
                {
                    Message = "Gruppe wurde erstellt."
                });
            }
        }
    }
}
