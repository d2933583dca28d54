/*
 * Keeps one on-screen row per article ID and reconciles four sources into it: process articles and
 * the stock cache from the optional bpInterface, and placed items from instanceManager. Injection
 * wires the buttons and the change streams to the UpdateFrom overloads. Each overload writes
 * counts into the shared listItems rows, and -1 marks a count as unknown. LateUpdate is the single
 * place that drops rows that are no longer Required and redraws the rest. Create rebuilds the
 * whole list from all the sources in a fixed order.
 */
using Debug = UnityEngine.Debug;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Welnotia;
using Welnotia.Data.Events;
using Welnotia.Data.Stock;
using JetBrains.Annotations;
using Main.Galmeno.Application.Model.Behaviour;
using Manager;
using Model.Behaviour;
using Plugins.Spaghetti.GalreVik.BpConnect.GET.Process;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.Notifications;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;


namespace UI.Export
{
    public class BpArticleList : MonoBehaviour
    {
        [FormerlySerializedAs("verticalLayoutGroup")] public VerticalLayoutGroup VerticalLayoutGroup;
        
        #region External
            
        private BpInterface bpInterface;
        private InstanceManager instanceManager;
        private BpArticleListItemUI.Factory itemFactory;

        /// <summary>
        /// One row per item ID. CreateListItem overwrites the entry for an existing key, so every
        /// caller checks ContainsKey first.
        /// </summary>
        private readonly Dictionary<int, BpArticleListItemUI> listItems = new Dictionary<int, BpArticleListItemUI>();
        
        /// <summary>
        /// Neutral background handed to every row created here; a row compares its current colour
        /// against it to decide whether to fade.
        /// </summary>
        public Color OrigBgrListImgCol;
        
        [Tooltip("Drag the Button to clear the list here")]
        public Button ClearListButton;
        [Tooltip("Drag the Button to refresh the list here")]
        public Button RefreshListButton;
        
        private NotificationSystem notificationSystem;

        /// <summary>
        /// bpInterface is optional and may stay null. Create, Clear and RequestStockIfRequiredFor
        /// log and return in that case, and UpdateFrom(Item) skips its preset push.
        /// </summary>
        [Inject, UsedImplicitly]
        private void Inject(
            [InjectOptional] BpInterface bpInt,
            InstanceManager instanceMgr,
            BpArticleListItemUI.Factory itemFac,
            NotificationSystem notificationSys
        )
        {
            bpInterface = bpInt;
            instanceManager = instanceMgr;
            itemFactory = itemFac;
            notificationSystem = notificationSys;

            // Subscriptions start as soon as dependencies arrive, so the button fields must
            // already be assigned by serialization.
            Subscribe();
        }

        private void Subscribe()
        {
            ClearListButton.onClick.AsObservable().Subscribe(_ =>
            {
                Clear();
            }).AddTo(this);
            
            RefreshListButton.onClick.AsObservable().Subscribe(_ =>
            {
                Create();
            }).AddTo(this);
            
            if (bpInterface != null)
            {
                bpInterface.OnStockCacheUpdate.Subscribe(UpdateIfRequiredFrom).AddTo(this);
            }
            else
            {
                Debug.Log("Do not register to bpInterface: Not available");
            }
            instanceManager.ItemRegistered().Subscribe(UpdateFrom).AddTo(this);
            instanceManager.ItemDeregisteredByID().Subscribe(UpdateFromId).AddTo(this);
        }

        private void LateUpdate()
        {
            // Purge elements marked for deletion on update
            foreach (BpArticleListItemUI item in listItems.Values.ToArray())
            {
                if (!item.Required)
                {
                    Remove(item.ItemID);
                }
                else
                {
                    item.UpdateTextAndColor();
                }
            }
        }

        public void Create()
        {
            if (bpInterface == null)
            {
                Debug.LogError("Skip creating article list because bpInterface is not available");
                return;
            }
            
            // Clear also empties bpInterface's stock cache, so the stock step below starts from an
            // empty cache and requests stock for every listed ID whose Booked is below zero.
            Clear();
            
            // Process articles go first so that rows exist and Booked is set before stock values
            // are applied, because UpdateFrom(AlvaVoStockArticle) only touches existing Required
            // rows.
            UpdateFrom(bpInterface.CurrentProcessArticleList);
            UpdateFromInstanceManager();
            UpdateIfRequiredFrom(bpInterface.StockCache.Values);
            RequestStockIfRequiredFor(instanceManager.AllItemsByID.Keys);
        }

        private void RequestStockIfRequiredFor(IEnumerable<int> itemIDs)
        {
            if (bpInterface == null)
            {
                Debug.LogError("Skip RequestStockIfRequiredFor because bpInterface is not available");
                return;
            }

            // Collects IDs with no cache entry at all. A cache key that maps to null means the
            // stock is already requested or known to be missing, so it is not requested again.
            var noCachedInfoIDs = new HashSet<int>();
            
            foreach (int id in itemIDs)
            {
                // Only rows with unknown bookings (Booked < 0) are considered; rows with a booking
                // from the process are left as they are.
                if (listItems.ContainsKey(id) && listItems[id].Booked < 0)
                {
                    bool hasInfo = bpInterface.StockCache.ContainsKey(id);
                    bool infoIsNotAvailableAndKnown = hasInfo && bpInterface.StockCache[id] == null;
                    
                    if (hasInfo && !infoIsNotAvailableAndKnown)
                    {
                        AlvaVoStockArticle cachedInfo = bpInterface.StockCache[id];
                        UpdateFrom(cachedInfo);
                    }
                    else
                    {
                        // With no usable cache value, Stock and Remaining go back to -1, and the
                        // row shows "?" with the unknown-state colour.
                        RemoveStockAndRemainingCount(id);
                        if (!infoIsNotAvailableAndKnown)
                        {
                            noCachedInfoIDs.Add(id);
                        }
                    }
                }
            }

            if (noCachedInfoIDs.Count <= 0)
            {
                return;
            }
            
            // Writing null for each requested ID makes later calls treat it as pending. This
            // happens before the process check, so the IDs stay marked even when the method
            // returns early below.
            foreach (int noCachedInfoID in noCachedInfoIDs)
            {
                bpInterface.StockCache[noCachedInfoID] = null;
            }
            
            AlvaVoEventProcess process = bpInterface.CurrentProcess;
            if (process == null || !process.ProcessDate.HasValue)
            {
                notificationSystem.CreateDialog(Notifications.BpConnect.ErrorLoadStockNoProcessSelected);
                return;
            }

            DateTime date = bpInterface.CurrentProcess.ProcessDate.Value;
            int y = date.Year;
            int m = date.Month;
            int d = date.Day;

            // The window covers the process day only, e.g. a date of the 5th gives 00:01 to 23:59
            // on the 5th.
            var from = new DateTime(y, m, d, 0, 1, 0);
            var until = new DateTime(y, m, d, 23, 59, 0);
            
            bpInterface.LoadStock(from, until, noCachedInfoIDs).Subscribe(stockArticles =>
                {
                }
            ).AddTo(this);
        }

        private void UpdateFromInstanceManager()
        {
            foreach (var kvp in instanceManager.AllItemsByID)
            {
                int itemID = kvp.Key;
                Dictionary<int, Item> items = kvp.Value;

                // An empty instance dictionary resets Placed to 0 on an existing row; UpdatePlaced
                // creates no row.
                if (items.Count == 0)
                {
                    UpdatePlaced(itemID, items.Count); // will set to 0
                }
                else
                {
                    // Only the first non-null instance is passed on; UpdateFrom(Item) counts every
                    // instance of the ID itself. If all entries are null, that call returns
                    // without effect.
                    UpdateFrom(items.Values.FirstOrDefault(i => i != null));
                }
            }
        }
        
        #endregion


        #region Internal View

        public void Clear()
        {
            if (bpInterface == null)
            {
                Debug.LogError("Skip clearing cache because bp interface is not available");
                return;
            }
            
            // Clears the external stock cache together with the rows, so no stale stock or pending
            // markers survive.
            bpInterface.ClearStockCache();
            
            foreach (BpArticleListItemUI item in listItems.Values)
            {
                Object.Destroy(item.gameObject);
            }
            listItems.Clear();
        }

        public void UpdateFrom(IEnumerable<AlvaVoEventProcessArticle> processArticles)
        {
            // Use latest updated state
            Dictionary<int,AlvaVoEventProcessArticle> latestArticles
                = processArticles.Where(a => a.ID.HasValue).GroupBy(a => a.ID.Value).ToDictionary(g => g.Key, g => g.Last());
            
            foreach (AlvaVoEventProcessArticle article in latestArticles.Values)
            {
                UpdateFrom(article);
            }

            // Find non-existing articles (because they no longer belong to process)
            foreach (KeyValuePair<int, BpArticleListItemUI> kvp in listItems)
            {
                int itemID = kvp.Key;

                // A row missing from the process keeps its Placed count but gets Booked 0. The row
                // survives the next LateUpdate only if Placed > 0.
                if (!latestArticles.ContainsKey(itemID))
                {
                    RemoveProcessCounts(itemID);
                }
            }
        }
        
        public void UpdateFrom(AlvaVoEventProcessArticle article)
        {
            if (!article.ID.HasValue)
            {
                return;
            }
            int itemID = article.ID.Value;
            
            if (!listItems.ContainsKey(itemID))
            {
                CreateListItem(itemID);
            }
            
            BpArticleListItemUI listItem = listItems[itemID];

            listItem.ItemID = itemID;

            // A name that is already set is kept, so names from placed items are not overwritten
            // by the process.
            if (string.IsNullOrEmpty(listItem.ItemName) && !string.IsNullOrEmpty(article.Name))
            {
                listItem.ItemName = article.Name;
            }
            
            // Booked is taken from Remaining, not Count; Count feeds Placed. Null values become
            // the -1 unknown marker.
            listItem.Booked = article.Remaining ?? -1;
            listItem.Placed = article.Count ?? -1;
            listItem.Stock = article.Stock ?? -1;
            listItem.Remaining = article.Remaining ?? -1;
        }

        public void RemoveProcessCounts(int itemID)
        {
            if (!listItems.ContainsKey(itemID))
            {
                return;
            }
            
            BpArticleListItemUI listItem = listItems[itemID];

            listItem.Booked = 0;
            listItem.Remaining = -1;
            listItem.Stock = -1;
        }

        public void UpdateIfRequiredFrom(IEnumerable<AlvaVoStockArticle> stockArticles)
        {
            // Use latest updated state
            Dictionary<int,AlvaVoStockArticle> latestArticles
                =  stockArticles.Where(a => a != null && a.ID.HasValue).ToDictionary(a => a.ID.Value);
            
            foreach (AlvaVoStockArticle article in latestArticles.Values)
            {
                UpdateFrom(article);
            }

            // Find non-existing articles (because they no longer belong to stock)
            foreach (KeyValuePair<int, BpArticleListItemUI> kvp in listItems)
            {
                int itemID = kvp.Key;

                if (!latestArticles.ContainsKey(itemID))
                {
                    RemoveStockCount(itemID);
                }
            }
        }

        /// <summary>
        /// No instances left sets Placed to 0 on an existing row. Otherwise the first non-null
        /// instance refreshes the row through UpdateFrom(Item).
        /// </summary>
        public void UpdateIfRequiredFrom(int itemID)
        {
            if (instanceManager.ItemsOfId(itemID).Count == 0)
            {
                if (listItems.ContainsKey(itemID))
                {
                    listItems[itemID].Placed = 0;
                }
            }
            else
            {
                UpdateFrom(instanceManager.ItemsOfId(itemID).Values.FirstOrDefault(i => i != null));
            }
        }

        public void UpdateFrom(AlvaVoStockArticle article)
        {
            if (!article.ID.HasValue)
            {
                return;
            }
            int itemID = article.ID.Value;
            
            // Stock data never creates a row and is ignored for rows that are not Required, so
            // rows come only from the process and placed items.
            if (!listItems.ContainsKey(itemID) || !listItems[itemID].Required) return;
            
            BpArticleListItemUI listItem = listItems[itemID];

            if (string.IsNullOrEmpty(listItem.ItemName) && !string.IsNullOrEmpty(article.Name))
            {
                listItem.ItemName = article.Name;
            }
            
            listItem.Stock = article.Stock ?? -1;
            listItem.Remaining = article.Remaining ?? -1;
            // As with process articles, Booked mirrors Remaining, e.g. Remaining 4 gives Booked 4.
            // This makes the row Required whenever the stock reports a positive remaining count.
            listItem.Booked = article.Remaining ?? -1;
        }
        
        public void RemoveStockCount(int itemID)
        {
            if (!listItems.ContainsKey(itemID))
            {
                return;
            }
            
            BpArticleListItemUI listItem = listItems[itemID];
            
            listItem.Stock = -1;
        }
        
        public void RemoveRemainingCount(int itemID)
        {
            if (!listItems.ContainsKey(itemID))
            {
                return;
            }
            
            BpArticleListItemUI listItem = listItems[itemID];
            
            listItem.Remaining = -1;
        }

        public void RemoveStockAndRemainingCount(int itemID)
        {
            if (!listItems.ContainsKey(itemID))
            {
                return;
            }
            
            BpArticleListItemUI listItem = listItems[itemID];
            
            listItem.Stock = -1;
            listItem.Remaining = -1;
        }
        
        public void UpdateFrom(IEnumerable<Item> multipleItems)
        {
            // Use dict to ignore doubled event triggers
            Dictionary<int, Item> uniqueItems = multipleItems.GroupBy(i => i.ID).ToDictionary(g => g.Key, g => g.First());
            
            foreach (Item item in uniqueItems.Values)
            {
                UpdateFrom(item);
            }
        }
        
        public void UpdateFromId(int id)
        {
            // Reacts to an instance going away: rows for IDs whose remaining instances are all
            // null, or that carry NonExportable, are destroyed at once rather than left for
            // LateUpdate.
            Dictionary<int, Item> items = instanceManager.ItemsOfId(id);
            
            bool itemKnown = listItems.TryGetValue(id, out BpArticleListItemUI listItem) && listItem != null;
            
            if (items.Any(kvp => kvp.Value != null))
            {
                Item item = items.Values.First(i => i != null);

                if (item.GetComponent<NonExportable>() != null)
                {
                    if (itemKnown)
                    {
                        Object.Destroy(listItem.gameObject);
                        listItems.Remove(id);
                    }
                    return;
                }

                if (!itemKnown)
                {
                    listItem = CreateListItem(id);
                }

                listItem.ItemID = id;
                listItem.ItemName = item.FullName;
                // items.Count includes null entries, so Placed can count slots whose value is
                // null.
                UpdatePlaced(id, items.Count);
            }
            else
            {
                if (itemKnown)
                {
                    Object.Destroy(listItem.gameObject);
                    listItems.Remove(id);
                }
            }
        }
        
        public void UpdateFrom(Item item)
        {
            if (item == null)
            {
                return;
            }

            NonExportable nonExportable = item.GetComponent<NonExportable>();

            // Items with a NonExportable component never get a row.
            if (nonExportable != null)
            {
                return;
            }

            int id = item.ID;
            
            if (!listItems.ContainsKey(id))
            {
                CreateListItem(id);
            }

            BpArticleListItemUI listItem = listItems[id];
            listItem.ItemID = id;
            listItem.ItemName = item.FullName;
            // Placed is the full instance count for the ID, not 1 for this item. With three
            // registered instances of ID 12, Placed becomes 3.
            UpdatePlaced(id, instanceManager.ItemsOfId(id).Count);
            
            // Pushes the row's current state back to bpInterface as strings. Unknown values go out
            // as "-1", and the ID doubles as the UUID.
            bpInterface?.UpdateArticlePreset(new AlvaVoEventProcessArticle(new BpProcessArticle
            {
                Count = listItem.Placed.ToString(),
                ID = listItem.ItemID.ToString(),
                Name = listItem.ItemName,
                Stock = listItem.Stock.ToString(),
                Remaining = listItem.Remaining.ToString(),
                UUID = listItem.ItemID.ToString(),
            }));
        }

        /// <summary>
        /// Has no effect for IDs without a row.
        /// </summary>
        public void UpdatePlaced(int itemID, int placed)
        {
            if (!listItems.ContainsKey(itemID))
            {
                return;
            }
            
            BpArticleListItemUI listItem = listItems[itemID];

            listItem.Placed = placed;
        }
        
        private BpArticleListItemUI CreateListItem(int itemID)
        {
            BpArticleListItemUI item = itemFactory.Create();

            if (item == null)
            {
                Debug.LogError("Failed to instantiate (item)");
            } else if (item.gameObject == null)
            {
                Debug.LogError("Failed to instantiate (gameobject) ");
            }
            item.OrigBgrListImgCol = OrigBgrListImgCol;
            
            if (item.transform == null)
            {
                Debug.LogError("transform == null");
            }
            
            if (VerticalLayoutGroup == null)
            {
                Debug.LogError("verticalLayoutGroup == null");
            }
            
            if (VerticalLayoutGroup.transform == null)
            {
                Debug.LogError("verticalLayoutGroup.transform == null");
            }
            
            // worldPositionStays false makes the row take its layout-local position under the
            // vertical group.
            item.transform.SetParent(VerticalLayoutGroup.transform, false);

            listItems[itemID] = item;
            return item;
        }

        public void Remove(int itemID)
        {
            if (!listItems.ContainsKey(itemID))
            {
                return;
            }

            Object.Destroy(listItems[itemID].gameObject);

            listItems.Remove(itemID);
        }

        #endregion
        
        
        #region Logging

        [Conditional("DEBUG_BPARTICLELIST")]
        private static void Log(string msg)
        {
        }
        #endregion
        
    }
}
