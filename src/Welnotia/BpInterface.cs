/*
 * Keeps a client-side copy of a remote server's events, processes, process articles and stock,
 * reached through BpConnection, and sends the scene's item counts back to it. Connect opens the
 * connection; on success it checks the registered articles and loads events. Loading events
 * selects the first event and loads its processes, which selects the first process and publishes
 * its articles, so Event, CurrentProcess and CurrentProcessArticleList are rebuilt top-down.
 * Changes are broadcast through UniRx subjects and reactive properties, and
 * RunningNetworkOperations counts requests in flight. Exports count the exportable scene items
 * against the item repository, then either post them as a process update or write them to a CSV
 * file picked in a file browser. Most failures are reported as notification dialogs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Welnotia.Data.Events;
using Welnotia.Data.Stock;
using Infrastructure.Enums.Categories;
using Infrastructure.IModel;
using Items;
using JetBrains.Annotations;
using Main.Galmeno.Application.Model.Behaviour;
using Manager;
using MessagePack;
using Newtonsoft.Json;
using Plugins.Spaghetti.GalreVik.BpConnect;
using Plugins.Spaghetti.GalreVik.BpConnect.GET.Events;
using Plugins.Spaghetti.GalreVik.BpConnect.GET.Process;
using Plugins.Spaghetti.GalreVik.BpConnect.GET.RegisteredArticles;
using Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock;
using Plugins.Spaghetti.GalreVik.BpConnect.POST.RegisterArticles;
using Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess;
using Plugins.Spaghetti.GalreVik.CsvExport;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.Confirmations;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.Notifications;
using Plugins.Spaghetti.GalreVik.Util.FileBrowserSystem;
using Plugins.Spaghetti.GalreVik.Util.FileSystem;
using Plugins.Spaghetti.GalreVik.Util.Globalization;
using SFB;
using Systems.Persistence.Presets;
using UniRx;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;
using Notifications = Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.Notifications.Notifications;

namespace Welnotia
{
    /// <summary>
    /// Bound through Zenject as IInitializable and IDisposable. The Preserve attribute stops
    /// Unity's code stripping from removing the type.
    /// </summary>
    [Serializable]
    [UnityEngine.Scripting.Preserve]
    public class BpInterface : IInitializable, IDisposable
    {
        private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();
        /// <summary>
        /// Supplies AllExportableItems, the scene items that are counted when an export list is
        /// built.
        /// </summary>
        private InstanceManager instanceManager;

        /// <summary>
        /// Every dialog this class raises goes through here, for both errors and successes.
        /// </summary>
        private NotificationSystem notificationSystem;

        //PublicAccessableMembers
        public bool UserHasBP = true;

        /// <summary>
        /// Backing field for BpShouldLimitPlacement. It starts false, and this class only stores
        /// it.
        /// </summary>
        private bool bpShouldLimitPlacement = false;

        // connection
        private BpConnection bpConnection;
        /// <summary>
        /// The selected event, or null when none is selected. Inject replaces this property with a
        /// new instance, so subscriptions must be taken after injection.
        /// </summary>
        public UniRx.ReactiveProperty<AlvaVoEvent> Event { get; private set; } = new UniRx.ReactiveProperty<AlvaVoEvent>();
        /// <summary>
        /// Events from the last successful load. It is null until Inject creates it. Each events
        /// response clears the list in place before the new list is published.
        /// </summary>
        public UniRx.ReactiveProperty<List<AlvaVoEvent>> Events { get; private set; }

        /// <summary>
        /// Processes of the selected event whose date matches it. A processes load swaps in a new
        /// list instance, while other paths clear the current one in place, so a holder of an older
        /// reference may see it emptied.
        /// </summary>
        private List<AlvaVoEventProcess> currentProcessList = new List<AlvaVoEventProcess>();
        /// <summary>
        /// Set by SelectProcess or automatically to the first process of a load, and null after
        /// ClearProcess. ExportProcess treats null as "create a new process".
        /// </summary>
        public AlvaVoEventProcess CurrentProcess { get; private set; }

        private readonly Subject<List<AlvaVoEventProcess>> processListChangedSubject = new Subject<List<AlvaVoEventProcess>>();
        /// <summary>
        /// AsObservable hides the subject: outside code can subscribe but cannot push values. Each
        /// emission passes the same list instance that CurrentProcessList exposes.
        /// </summary>
        public IObservable<List<AlvaVoEventProcess>> OnProcessListChanged => processListChangedSubject.AsObservable();

        /// <summary>
        /// Read-only view that reads the field each time, so it follows the swap to a new list
        /// after a processes load.
        /// </summary>
        public IReadOnlyList<AlvaVoEventProcess> CurrentProcessList => currentProcessList;

        private readonly Subject<BpConnectionStatus> connectionStatusSubject = new Subject<BpConnectionStatus>();
        /// <summary>
        /// Emits Checking when Connect starts, then the final status from the success or error
        /// callback.
        /// </summary>
        public IObservable<BpConnectionStatus> BPConnectionStatus => connectionStatusSubject.AsObservable();

        /// <summary>
        /// Pattern given to DateUtil.ShortDate when ProcessDate is formatted for export. This class
        /// never assigns it, so it must be set from outside.
        /// </summary>
        public DateUtil.Pattern DatePattern;

        /// <summary>
        /// Articles of the current process. SelectProcess, LoadArticleList,
        /// SetProcessArticleListManually and a processes load replace the reference, and
        /// ClearProcess empties it in place. GetStockCount and the two lookups after it read from
        /// it.
        /// </summary>
        public List<AlvaVoEventProcessArticle> CurrentProcessArticleList = new List<AlvaVoEventProcessArticle>();
        private readonly Subject<List<AlvaVoEventProcessArticle>> processArticleListSubject = new Subject<List<AlvaVoEventProcessArticle>>();

        public IObservable<List<AlvaVoEventProcessArticle>> OnProcessArticleListChanged => processArticleListSubject.AsObservable();

        /// <summary>
        /// Count of requests in flight: raised before a send and lowered in that send's callbacks.
        /// Example: Connect raises it to 1. OnConnectSuccess starts an events load (2) and then
        /// lowers its own share (1). The events response selects an event and requests processes
        /// (2) before lowering its share (1), and the processes response brings it to 0.
        /// </summary>
        public ReactiveProperty<int> RunningNetworkOperations = new ReactiveProperty<int>(0);

        /// <summary>
        /// Latest stock per article ID from the multi-id LoadStock. Entries are overwritten rather
        /// than merged, and only ClearStockCache empties the cache.
        /// </summary>
        public Dictionary<int, AlvaVoStockArticle> StockCache = new Dictionary<int, AlvaVoStockArticle>();
        private readonly Subject<IEnumerable<AlvaVoStockArticle>> stockChangedSubject = new Subject<IEnumerable<AlvaVoStockArticle>>();

        /// <summary>
        /// Emits the dictionary's live Values collection, so subscribers keep seeing later changes
        /// through the same reference.
        /// </summary>
        public IObservable<IEnumerable<AlvaVoStockArticle>> OnStockCacheUpdate => stockChangedSubject.AsObservable();

        /// <summary>
        /// Holds the active preset that article updates are pushed into; Preset may be null.
        /// </summary>
        private ActivePresetSystem activePresetSystem;

        /// <summary>
        /// While true, UpdateArticlePreset returns without changing anything. SetPresetLoading
        /// toggles it.
        /// </summary>
        private bool presetIsLoading;
        
        /// <summary>
        /// Default export folder path inside the default export directory.
        /// </summary>
        private const string DefaultExportsFolderName = "exports";
        /// <summary>
        /// Supplies the default writeable directory and the directory checks used by the JSON and
        /// CSV exports.
        /// </summary>
        private IFileSystem fileSystem;
        private IFileBrowserSystem fileBrowserSystem;
        /// <summary>
        /// Source of all item prefabs. It is used for UUID-to-id mapping, the registered-article
        /// check and export names.
        /// </summary>
        private IItemRepository itemRepo;
        /// <summary>
        /// Restricts the save dialog to files with the csv extension.
        /// </summary>
        private ExtensionFilter csvFilter = new ExtensionFilter("csv", new[] {"csv"});
        private const string DefaultCsvExportFileBrowserTitle = "Zieldatei wählen";
        
        /// <summary>
        /// Zenject method injection. Events and Event are created here, so any member that reads
        /// Events.Value fails if it runs before injection.
        /// </summary>
        [Inject, UsedImplicitly]
        private void Inject(
            InstanceManager instanceMgr,
            NotificationSystem notificationSys,
            ActivePresetSystem presetSystemActive,
            IFileSystem fileSys,
            IFileBrowserSystem fileBrowserSys,
            IItemRepository itemRepo
            )
        {
            instanceManager = instanceMgr;
            notificationSystem = notificationSys;
            activePresetSystem = presetSystemActive;
            fileSystem = fileSys;
            fileBrowserSystem = fileBrowserSys;
            this.itemRepo = itemRepo;
            
            
            // A new Event property replaces the one from the field initializer. Anything
            // subscribed to the earlier instance would stop receiving updates.
            Events = new ReactiveProperty<List<AlvaVoEvent>>(new List<AlvaVoEvent>());
            Event = new ReactiveProperty<AlvaVoEvent>();
        }

        /// <summary>
        /// Empty; all setup happens in Inject.
        /// </summary>
        public void Initialize()
        {
        }

        public void SetPresetLoading(bool value)
        {
            presetIsLoading = value;
        }

        /// <summary>
        /// Selects Events.Value[index] and reloads its processes. An out-of-range index, such as 3
        /// when there are three events, shows a dialog and clears the event, processes and
        /// articles. Picking the already selected event returns without reloading.
        /// </summary>
        public void SelectEvent(int index)
        {
            if (index < 0 || index >= Events.Value.Count)
            {
                notificationSystem.CreateDialog(Notifications.BpConnect.ErrorNoEventSelected);
                Event.SetValueAndForceNotify(null);
                currentProcessList.Clear();
                processListChangedSubject.OnNext(currentProcessList);
                return;
            }

            // AlvaVoEvent.Equals decides sameness. An equal event keeps the current process list
            // and selection untouched.
            if (Event.HasValue && Event.Value != null && Event.Value.Equals(Events.Value[index]))
                return;

            // The order is: publish the event, empty the process list and the articles, then
            // request processes. The request's callback refills the list.
            Event.SetValueAndForceNotify(Events.Value[index]);
            currentProcessList.Clear();
            processListChangedSubject.OnNext(currentProcessList);
            ClearProcess();
            LoadProcesses();
        }

        /// <summary>
        /// Clears the current process first, so even a rejected index leaves no process selected
        /// and an empty article list. A negative index means nothing was chosen; an index past the
        /// end is reported as a separate error.
        /// </summary>
        public void SelectProcess(int index)
        {
            ClearProcess();

            if (index < 0)
            {
                notificationSystem.CreateDialog(Notifications.BpConnect.ErrorNoProcessSelected);
                return;
            }
            if (index >= currentProcessList.Count)
            {
                notificationSystem.CreateDialog(Notifications.BpConnect.ErrorInvalidProcessSelected);
                return;
            }

            if (CurrentProcess != null && CurrentProcess.Equals(currentProcessList[index]))
                return;
            
            // Stock fetched for the previous process is dropped before switching to the new one.
            ClearStockCache();

            CurrentProcess = currentProcessList[index];

            // ToList builds a new list, so adding or removing entries in CurrentProcessArticleList
            // does not change the process's own Articles collection.
            CurrentProcessArticleList = CurrentProcess.Articles.ToList();
            processArticleListSubject.OnNext(CurrentProcessArticleList);
        }

        /// <summary>
        /// Conditional on DEBUG_BPINTERFACE. Without that symbol defined, the compiler drops every
        /// call, including evaluation of the message argument.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_BPINTERFACE")]
        private static void Log(string msg) => Debug.Log("[BPInterface]:" + msg);

        /// <summary>
        /// This method is designed to receive article responses from the game.
        /// It will cache the provided list replacing the previous one. It will also notify
        /// a presets to update their content should there be some matching article IDs.
        /// </summary>
        /// <param name="articles">
        /// The latest list of articles.
        /// </param>
        public void LoadArticleList(BpProcessArticle[] articles)
        {
            // IDs are filled in before the articles are wrapped, so each AlvaVoEventProcessArticle
            // is built from the locally mapped ID.
            PopulateIDFromUuid(articles);

            // The previous list is emptied in place, so anyone still holding it sees no articles;
            // then the new list replaces the reference.
            CurrentProcessArticleList.Clear();
            var newArticles = new List<AlvaVoEventProcessArticle>();
            articles.ToList().ForEach(article => newArticles.Add(new AlvaVoEventProcessArticle(article)));

            // The preset receives the new articles before subscribers are notified.
            if (activePresetSystem.Preset != null)
            {
                activePresetSystem.Preset.AddOrUpdate(newArticles);
            }

            CurrentProcessArticleList = newArticles;
            processArticleListSubject.OnNext(newArticles);
        }

        /// <summary>
        /// Rewrites ID on each article whose UUID matches a local prefab, using that prefab's
        /// unique id as a string. Example: a prefab with UUID "u1" and unique id 42 turns an
        /// article with UUID "u1" into ID "42". Articles with a null or unknown UUID keep their ID.
        /// The array is changed in place.
        /// </summary>
        private void PopulateIDFromUuid(BpProcessArticle[] articles)
        {
            var prefabs = itemRepo.GetAllItemPrefabs();
            var dictionary = new Dictionary<string, string>();

            foreach (var prefab in prefabs)
            {
                // Indexer assignment rather than Add, so if two prefabs share a UUID the later one
                // wins instead of throwing.
                dictionary[prefab.GetUUID()] = prefab.GetUniqueId().ToString();
            }

            for (var i = 0; i < articles.Length; i++)
            {
                if (articles[i].UUID != null && dictionary.TryGetValue(articles[i].UUID, out var mappedId))
                    articles[i].ID = mappedId;
            }
        }

        /// <summary>
        /// Publishes the given list as it is. Unlike LoadArticleList, it maps no IDs and leaves the
        /// preset alone.
        /// </summary>
        public void SetProcessArticleListManually(List<AlvaVoEventProcessArticle> articleList)
        {
            CurrentProcessArticleList = articleList;
            processArticleListSubject.OnNext(CurrentProcessArticleList);
        }

        /// <summary>
        /// Returns Stock of the first article in the current list whose ID equals id. It returns 0
        /// when no article matches and -1 when one matches but has no Stock. Example: an article
        /// with ID 7 and null Stock gives -1 for id 7, and id 8 gives 0 if no article has that ID.
        /// </summary>
        public int GetStockCount(int id)
        {
            var matchingArticles = CurrentProcessArticleList.Where(a => a.ID.HasValue && a.ID.Value.Equals(id)).ToArray();
            if (!matchingArticles.Any())
            {
                return 0;
            }

            var matchingArticle = matchingArticles.First();
            return matchingArticle.Stock.HasValue ? matchingArticle.Stock.Value : -1; //-1 is default;
        }

        /// <summary>
        /// Same lookup, but for Remaining: 0 if no article has the ID, -1 if the article has no
        /// Remaining value, otherwise that value.
        /// </summary>
        public int GetArticleCountMax(int id)
        {
            var matchingArticles = CurrentProcessArticleList.Where(a => a.ID.HasValue && a.ID.Value.Equals(id)).ToArray();
            if (!matchingArticles.Any())
            {
                return 0;
            }

            var matchingArticle = matchingArticles.First();

            return matchingArticle.Remaining.HasValue ? matchingArticle.Remaining.GetValueOrDefault() : -1;
        }

        /// <summary>
        /// Same lookup for Count, the booked number: 0 for no match, -1 when Count is missing.
        /// </summary>
        public int GetBookedCount(int id)
        {
            var matchingArticles = CurrentProcessArticleList.Where(a => a.ID.HasValue && a.ID.Value.Equals(id)).ToArray();
            if (!matchingArticles.Any())
            {
                return 0;
            }

            var matchingArticle = matchingArticles.First();
            return matchingArticle.Count.HasValue ? matchingArticle.Count.Value : -1; //-1 is default;
        }

        /// <summary>
        /// True when GetArticleCountMax returns 0 or more. An ID missing from the list gives 0 and
        /// so counts as legal; only a missing Remaining (-1) or a negative Remaining fails.
        /// </summary>
        public bool LimiterValueLegal(int id)
        {
            var maxCount = GetArticleCountMax(id);
            return maxCount >= 0;
        }

        /// <summary>
        /// Plain flag with no side effects; setting it does not re-check any placement.
        /// </summary>
        public bool BpShouldLimitPlacement
        {
            get => bpShouldLimitPlacement;

            set => bpShouldLimitPlacement = value;
        }

        /// <summary>
        /// Writes the display name, unique id, category label and UUID of every item prefab as JSON
        /// to a fixed file name in the default writeable directory. The MessagePack round trip only
        /// logs whether the export type serializes; its bytes are not written.
        /// </summary>
        private void PrefabDBToJson()
        {
            var prefabs = from prefab in itemRepo.GetAllItemPrefabs()

                select new BpPrefabExport()
                {
                    // A null display name becomes an empty string, so every entry has a Name.
                    Name = prefab.GetItemDisplayName() ?? "",
                    ID = prefab.GetUniqueId().ToString(),
                    Category = Enums.ToStringUI(prefab.GetVariantGroup().GetCategory()),
                    UUID = prefab.GetUUID()
                };

            var prefabList = new BpPrefabExportList()
            {
                Articles = prefabs.ToArray()
            };

            // The JSON is produced with Json.NET before the MessagePack check. Because that check
            // catches its own exceptions, a MessagePack failure does not stop the file write.
            string jsonString = JsonConvert.SerializeObject(prefabList);

            try
            {
                byte[] bytes = MessagePackSerializer.Serialize(prefabList);

                Debug.Log("Successfully serialized BpPrefabExportList");

                var roundTrip = MessagePackSerializer.Deserialize<BpPrefabExportList>(bytes);

                Debug.Log($"Successfully deserialized BpPrefabExportList:{roundTrip.Articles.Length} articles");
            }
            catch (Exception e)
            {
                Debug.LogError($"Serialization error:{e.Message}");
            }

            // Returns without writing when no writeable directory exists.
            string folderToSaveJson = fileSystem.GetDefaultWriteableDirectory();
            if (string.IsNullOrEmpty(folderToSaveJson))
            {
                Debug.LogError($"Unable to find a default writeable directory");
                return;
            }
            
            string path = Path.Combine(folderToSaveJson, "Inventar_AlvaVo_to_Welnotia.json");
            // Only IOException is caught around the write.
            try
            {
                File.WriteAllText(path, jsonString, Encoding.UTF8);
            }
            catch (IOException error)
            {
                Debug.LogError($"Failed to create {path} because of {error.Message}");
            }
        }


        /// <summary>
        /// Pushes one article into the active preset. It does nothing while a preset is loading or
        /// when no preset is active.
        /// </summary>
        internal void UpdateArticlePreset(AlvaVoEventProcessArticle article)
        {
            if (presetIsLoading)
                return;

            if (activePresetSystem.Preset == null)
            {
                return;
            }
            activePresetSystem.Preset.AddOrUpdate(article);
        }

        //network operations
        #region OnConnect
        public void Connect(string ip, int port, string user, string password)
        {
            // Each call builds a new connection. That connection replaces the previous one for all
            // later requests and for the dialogs that show its IP and port.
            bpConnection = new BpConnection(ip, port, user, password);
            // Raised once for the connect attempt; OnConnectSuccess or OnConnectError lowers it.
            RunningNetworkOperations.SetValueAndForceNotify(RunningNetworkOperations.Value + 1);
            connectionStatusSubject.OnNext(new BpConnectionStatus(BpConnectionStatus.ConnectionStatus.Checking));
            // The status is published before the handler runs, so subscribers see the connected
            // state before the follow-up loads begin.
            bpConnection.Connect(status => { connectionStatusSubject.OnNext(status); OnConnectSuccess(status); },
                error => { connectionStatusSubject.OnNext(error.Status); OnConnectError(error); });
        }

        /// <summary>
        /// After connecting, checks the server's registered articles and loads events for the
        /// current moment.
        /// </summary>
        private void OnConnectSuccess(BpConnectionStatus successStatus)
        {
            Debug.Log("Successfully connected: " + successStatus.Message);

            // Load articles and event...
            LoadRegisteredArticles();
            // Both bounds are read from the clock in order, so to is never earlier than from and
            // the range check in LoadEvents passes.
            LoadEvents(DateTime.Now, DateTime.Now);
            
            // Lowered only after LoadEvents has raised it, so the count does not drop to zero
            // between the connect and the events request.
            RunningNetworkOperations.SetValueAndForceNotify(RunningNetworkOperations.Value - 1);
        }

        private void OnConnectError(BpConnectionError error)
        {
            // Maps each error status to a dialog, and several statuses share one message. Any
            // status not listed gets the unknown-error dialog with the server's address.
            switch (error.Status.Value)
            {
                case BpConnectionStatus.ConnectionStatus.ERROR_4_CREDENTIALS_INVALID:
                    notificationSystem.CreateDialog(Notifications.Credentials.InvalidCredentials);
                    break;
                case BpConnectionStatus.ConnectionStatus.ERROR_3_CREDENTIALS_MISSING:
                case BpConnectionStatus.ConnectionStatus.ERROR_5_CREDENTIALS_NOT_FOUND:
                    notificationSystem.CreateDialog(Notifications.Credentials.MissingCredentials);
                    break;
                case BpConnectionStatus.ConnectionStatus.ERROR_2_HTTP_TIMEOUT:
                    notificationSystem.CreateDialog(Notifications.Network.Timeout(bpConnection.IP, bpConnection.Port));
                    break;
                case BpConnectionStatus.ConnectionStatus.ERROR_1_HTTP_FAIL:
                    notificationSystem.CreateDialog(Notifications.Network.ServerNotFound(bpConnection.IP, bpConnection.Port));
                    break;
                case BpConnectionStatus.ConnectionStatus.ERROR_0_HTTP_DISCONNECT:
                    notificationSystem.CreateDialog(Notifications.Network.LostConnection(bpConnection.IP, bpConnection.Port));
                    break;
                case BpConnectionStatus.ConnectionStatus.ERROR_7_HTTP_CONNECTION:
                case BpConnectionStatus.ConnectionStatus.ERROR_8_HTTP_PROXY:
                    notificationSystem.CreateDialog(Notifications.Network.ConnectionError(bpConnection.IP, bpConnection.Port));
                    break;
                case BpConnectionStatus.ConnectionStatus.ERROR_6_HTTP:
                    notificationSystem.CreateDialog(Notifications.Network.GeneralNetworkError(bpConnection.IP, bpConnection.Port));
                    break;
                default:
                    notificationSystem.CreateDialog(Notifications.Network.UnknownNetworkError(bpConnection.IP, bpConnection.Port));
                    break;
            }

            Debug.Log("Connection Error:" + error.Status.Message + "\r\n" + error.Exception.Message);
            RunningNetworkOperations.SetValueAndForceNotify(RunningNetworkOperations.Value - 1);
        }
        #endregion



        #region RegisteredArticles
        // get registered articles
        public void LoadRegisteredArticles()
        {
            // Needs an open connection. This request leaves RunningNetworkOperations untouched, so
            // it does not show in the busy count.
            if (bpConnection == null || !bpConnection.Connected)
            {
                notificationSystem.CreateDialog(Notifications.BpConnect.ErrorNotConnected);
                return;
            }

            BpGetRegisteredArticlesCommand command = new BpGetRegisteredArticlesCommand();
            bpConnection.SendGet(command, OnLoadRegisteredArticlesSuccess, OnLoadRegisteredArticlesError);
        }

        private void OnLoadRegisteredArticlesError(BpConnectionError exception)
        {
            Debug.LogError("Error when retrieving registered articles");
            notificationSystem.CreateDialog(Notifications.BpConnect.ErrorFailedToLoadRegisteredArticles);
        }

        /// <summary>
        /// Checks that every local prefab is known to the server and reports the outcome as a
        /// dialog. It changes no state.
        /// </summary>
        private void OnLoadRegisteredArticlesSuccess(BpResponse response)
        {
            Debug.Log("Success:" + response.Message + "\r\n" + response.WWW.text + " - OnLoadedRegisteredArticlesSuccess - methodname");

            try
            {
                // The response is JSON text. ConvertFromJson turns it into MessagePack bytes so
                // the MessagePack-annotated types can deserialize it.
                var result = MessagePackSerializer.Deserialize<BpRegisteredArticleList>(MessagePackSerializer.ConvertFromJson(response.WWW.text));

                // A missing list is reported as zero registered articles. An empty array falls
                // through and is compared like any other list.
                if (result.RegisteredArticles == null)
                {
                    notificationSystem.CreateDialog(Notifications.BpConnect.ErrorZeroRegisteredArticles);
                    return;
                }

                // Compile a list of items that do exist in our db
                var prefabs = itemRepo.GetAllItemPrefabs();
                // Server IDs that are empty or not numeric are skipped. Example: IDs "1", "2" and
                // "x" give the set {1, 2}.
                var ids = new HashSet<int>(result.RegisteredArticles
                    .Where(article => !string.IsNullOrEmpty(article.ID) && int.TryParse(article.ID, out var _))
                    .Select(article => int.Parse(article.ID)));

                // Check if anything is missing in our database:
                if (prefabs.Any(x => !ids.Contains(x.GetUniqueId())))
                {
                    // Out of date when any local prefab's unique id is missing from the server;
                    // extra server IDs do not matter. With server IDs {1, 2} and prefabs 1, 2 and
                    // 3, prefab 3 triggers this confirmation.
                    notificationSystem.CreateDialog(Confirmations.BpConnect.ErrorRegisteredArticlesOutOfDate);
                }
                else
                {
                    notificationSystem.CreateDialog(Notifications.BpConnect.SuccessRegisteredArticlesUpToDate);
                }
            }
            catch (Exception ex)
            {
                // Parse failures and any exception from the comparison end here with the
                // load-failed dialog.
                notificationSystem.CreateDialog(Notifications.BpConnect.ErrorFailedToLoadRegisteredArticles);
                Debug.LogError(ex);
            }
        }
        #endregion

        #region Stock

        /// <summary>
        /// Requests stock for one article id between from and to, and emits each non-null stock
        /// article parsed from the response. When not connected it shows a dialog and returns an
        /// empty sequence, so callers still see completion.
        /// </summary>
        public IObservable<AlvaVoStockArticle> LoadStock(DateTime from, DateTime to, int id)
        {
            var emptyReturn = Observable.Empty<AlvaVoStockArticle>();

            if (bpConnection == null || !bpConnection.Connected)
            {
                notificationSystem.CreateDialog(Notifications.BpConnect.ErrorNotConnected);
                return emptyReturn;
            }

            BpGetStockCommand command = new BpGetStockCommand(from, to, id);

            // No success callback is passed; the caller gets the result through the returned
            // sequence. The error callback shows a dialog and logs the exception message.
            // VeryLongTTL is handed to the connection for this request.
            return bpConnection.SendGet(command, null, error =>
                    {
                        notificationSystem.CreateDialog(Notifications.BpConnect.ErrorFailedToLoadStock);
                        Debug.LogError("Failed to LoadStock: " + error.Exception.Message);
                    }, BpConnection.VeryLongTTL)
                .SelectMany(GetAlvaVoStockArticles)
                .Where(a => a != null);
        }

        /// <summary>
        /// Starts one request per id and waits for them with WhenAll. It stores each result in
        /// StockCache by ID, then emits the cache's values.
        /// </summary>
        public IObservable<AlvaVoStockArticle[]> LoadStock(DateTime from, DateTime to, IEnumerable<int> ids)
        {
            // Share lets the cache-updating subscription below and the caller's subscription use a
            // single run of the requests while that run is active.
            var observable = ids.Select(id => LoadStock(from, to, id)).WhenAll().Share();

            // This subscription starts the requests at once, so the cache is filled even if the
            // caller never subscribes.
            observable.Subscribe(stockArticles =>
            {
                foreach (var stockArticle in stockArticles)
                {
                    // Stock articles without an ID are not cached.
                    if (stockArticle != null
                        && stockArticle.ID.HasValue)
                        StockCache[stockArticle.ID.Value] = stockArticle;
                }
                
                stockChangedSubject.OnNext(StockCache.Values);
            });

            return observable;
        }

        /// <summary>
        /// Turns a stock response into stock articles. An HTTP error, an empty or missing list, or
        /// a parse failure each give an empty sequence; these cases are only logged, never shown as
        /// dialogs.
        /// </summary>
        private IEnumerable<AlvaVoStockArticle> GetAlvaVoStockArticles(WWW www)
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                return Enumerable.Empty<AlvaVoStockArticle>();
            }

            try
            {
                var result = MessagePackSerializer.Deserialize<BpStockArticleList>(MessagePackSerializer.ConvertFromJson(www.text));
                if (result.StockArticles != null && result.StockArticles.Length != 0)
                {
                    // The Select is deferred: the AlvaVoStockArticle objects are built when the
                    // sequence is enumerated, which here happens inside SelectMany.
                    return result.StockArticles
                        .Select(article => new AlvaVoStockArticle(article));
                }
                else
                {
                    Debug.Log("Failed to GetAlvaVoStockArticles from " + www.url + "\r\n" + www.text);
                    return Enumerable.Empty<AlvaVoStockArticle>();
                }
            }
            catch (Exception e)
            {
                Debug.Log("Failed to GetAlvaVoStockArticles from " + www.url + "\r\n" + www.text + " because of " + e.Message);
                return Enumerable.Empty<AlvaVoStockArticle>();
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Requests events between the two dates. It fails with a dialog when not connected or when
        /// dateTo is earlier than dateFrom; equal dates are allowed.
        /// </summary>
        public void LoadEvents(DateTime dateFrom, DateTime dateTo)
        {
            if (bpConnection == null || !bpConnection.Connected)
            {
                notificationSystem.CreateDialog(Notifications.BpConnect.ErrorNotConnected);
                return;
            }

            if (dateTo < dateFrom)
            {
                notificationSystem.CreateDialog(Notifications.BpConnect.ErrorDateFromAfterTo);
                return;
            }

            BpGetEventsCommand command = new BpGetEventsCommand(dateFrom, dateTo);

            // Raised only after both checks pass, so a rejected call leaves the counter unchanged.
            RunningNetworkOperations.SetValueAndForceNotify(RunningNetworkOperations.Value + 1);
            bpConnection.SendGet(command, OnLoadEventsSuccess, OnLoadEventsError);
        }

        /// <summary>
        /// Parses the events, keeps only complete ones, selects the first and loads its processes.
        /// </summary>
        private void OnLoadEventsSuccess(BpResponse response)
        {
            Debug.Log("Success:" + response.Message + "\r\n" + response.WWW.text);
            // Cleared in place before parsing and without notification. If parsing then throws,
            // Events stays empty while the selected event is left as it was.
            Events.Value.Clear();

            try
            {
                var result = MessagePackSerializer.Deserialize<BpEventList>(MessagePackSerializer.ConvertFromJson(response.WWW.text));

                // A null list clears the selected event, the processes and the articles.
                if (result.Events == null)
                {
                    notificationSystem.CreateDialog(Notifications.BpConnect.SuccessLoadEvents(0));
                    ClearEvent();
                    return;
                }

                // Two filters apply. First, the raw string fields must be non-empty; then the
                // parsed AlvaVoEvent must have Date, ID and IsAlvaVoEvent values. An event whose
                // Date text is present but yields no Date value is dropped by the second filter.
                Events.SetValueAndForceNotify(result.Events
                    .Where(e => !string.IsNullOrEmpty(e.Date) && 
                                !string.IsNullOrEmpty(e.Host) && 
                                !string.IsNullOrEmpty(e.ID) && 
                                !string.IsNullOrEmpty(e.IsAlvaVoEvent) && 
                                !string.IsNullOrEmpty(e.Reason))
                    .Select(e => new AlvaVoEvent(e)).Where(e =>
                    {
                        return e.Date.HasValue &&
                               e.ID.HasValue &&
                               e.IsAlvaVoEvent.HasValue &&
                               !string.IsNullOrEmpty(e.Reason) &&
                               !string.IsNullOrEmpty(e.Host);
                    })
                    .ToList());
                
                // The count dialog appears before selection; with zero events, a second dialog
                // showing 0 follows.
                notificationSystem.CreateDialog(Notifications.BpConnect.SuccessLoadEvents(Events.Value.Count));
                ClearProcess();
                if (Events.Value.Count == 0)
                {
                    notificationSystem.CreateDialog(Notifications.BpConnect.SuccessLoadEvents(0));
                }
                else
                {
                    // The first event is selected and its processes are requested. LoadProcesses
                    // raises the counter before the finally block lowers this request's share.
                    Event.SetValueAndForceNotify(Events.Value.First());
                    LoadProcesses();
                }
            }
            catch (Exception e)
            {
                notificationSystem.CreateDialog(Notifications.BpConnect.ErrorFailedToLoadEvents);

                Debug.LogError(e);
            }
            finally
            {
                // Runs on success, on the early return and on an exception alike, matching the
                // raise in LoadEvents.
                RunningNetworkOperations.SetValueAndForceNotify(RunningNetworkOperations.Value - 1);
            }
        }


        /// <summary>
        /// Resets the whole selection chain (event, process list, current process and articles) and
        /// notifies each.
        /// </summary>
        private void ClearEvent()
        {
            Event.SetValueAndForceNotify(null);
            currentProcessList.Clear();
            processListChangedSubject.OnNext(currentProcessList);
            ClearProcess();
        }

        /// <summary>
        /// Empties the article list in place rather than replacing it, so the same instance is
        /// published and any holder sees it empty.
        /// </summary>
        private void ClearProcess()
        {
            CurrentProcess = null;
            CurrentProcessArticleList.Clear();
            processArticleListSubject.OnNext(CurrentProcessArticleList);
        }

        private void OnLoadEventsError(BpConnectionError error)
        {
            notificationSystem.CreateDialog(Notifications.BpConnect.ErrorFailedToLoadEvents);
            Debug.LogError("LoadEvents failed :" + error.Status.Message + "\r\n" + error.Exception.Message);
            // Only the counter is adjusted here; the previous event and process selection stay as
            // they were.
            RunningNetworkOperations.SetValueAndForceNotify(RunningNetworkOperations.Value - 1);
        }
        #endregion

        #region Processes
        /*    PROCESSES     */
        public void LoadProcesses()
        {
            // Needs a connection and a selected event with an ID. Each missing piece gets its own
            // dialog, and nothing is sent.
            if (bpConnection == null || !bpConnection.Connected)
            {
                notificationSystem.CreateDialog(Notifications.BpConnect.ErrorNotConnected);
                return;
            }

            if (!Event.HasValue || Event.Value == null)
            {
                notificationSystem.CreateDialog(Notifications.BpConnect.ErrorNoEventSelected);
                return;
            }

            if (!Event.Value.ID.HasValue)
            {
                notificationSystem.CreateDialog(Notifications.BpConnect.ErrorInvalidEventID);
                return;
            }

            
            // ReSharper disable once PossibleInvalidOperationException
            BpGetProcessesCommand command = new BpGetProcessesCommand(Event.Value.ID.Value);

            // Lowered in OnLoadProcessesSuccess or OnLoadProcessesError.
            RunningNetworkOperations.SetValueAndForceNotify(RunningNetworkOperations.Value + 1);
            bpConnection.SendGet(command, OnLoadProcessesSuccess, OnLoadProcessesError);
        }

        /// <summary>
        /// Keeps only processes whose fields are all present and whose ProcessDate falls on the
        /// same calendar day as the selected event. It then selects the first one and publishes its
        /// articles.
        /// </summary>
        private void OnLoadProcessesSuccess(BpResponse response)
        {
            Debug.Log("Success:" + response.Message + "\r\n" + response.WWW.text);

            // The event can have been cleared while the request was in flight; the response is
            // then discarded.
            if (Event == null || !Event.HasValue || Event.Value == null)
            {
                notificationSystem.CreateDialog(Notifications.BpConnect.ErrorNoEventSelected);
                RunningNetworkOperations.SetValueAndForceNotify(RunningNetworkOperations.Value - 1);
                return;
            }
            
            if (!Event.Value.Date.HasValue)
            {
                notificationSystem.CreateDialog(Notifications.BpConnect.ErrorInvalidEventDate);
                return;
            }

            // The old list is emptied in place before parsing; the rebuilt list is a new instance.
            currentProcessList.Clear();

            try
            {
                var result = MessagePackSerializer.Deserialize<BpProcessList>(MessagePackSerializer.ConvertFromJson(response.WWW.text));

                // The current process and its articles are reset before results are applied, so a
                // response with no usable processes leaves nothing selected.
                ClearProcess();
                if (result.Processes == null || result.Processes.Length == 0)
                {
                    notificationSystem.CreateDialog(Notifications.BpConnect.SuccessLoadEvents(0));
                    Debug.Log("BP returned 0 processes");
                }
                else
                {
                    //Compile process list
                    currentProcessList = result.Processes
                        .Where(p => !string.IsNullOrEmpty(p.EventID) && 
                                    !string.IsNullOrEmpty(p.ProcessDate) && 
                                    !string.IsNullOrEmpty(p.ProcessName) && 
                                    !string.IsNullOrEmpty(p.ProcessType) && 
                                    !string.IsNullOrEmpty(p.VariantIndex))
                        .Select(p => new AlvaVoEventProcess(p))
                        .Where(p => p.EventID.HasValue && 
                                    p.ProcessDate.HasValue && 
                                    p.VariantIndex.HasValue && 
                                    !string.IsNullOrEmpty(p.ProcessName) && 
                                    !string.IsNullOrEmpty(p.ProcessType) && 
                                    p.ProcessDate.Value.Day == Event.Value.Date.Value.Day &&
                                    p.ProcessDate.Value.Month == Event.Value.Date.Value.Month && 
                                    p.ProcessDate.Value.Year == Event.Value.Date.Value.Year)
                        .ToList();

                    // Only day, month and year are compared, so the time of day is ignored. For an
                    // event at noon, a process at 23:59 the same day is kept and one at 00:01 the
                    // next day is dropped. Subscribers receive the filtered list even when it is
                    // empty.
                    processListChangedSubject.OnNext(currentProcessList);

                    if (currentProcessList.Count == 0)
                    {
                        notificationSystem.CreateDialog(Notifications.BpConnect.SuccessLoadEvents(0));
                    }
                    else
                    {
                        // The first matching process is selected automatically, because
                        // SelectEvent itself never picks one.
                        CurrentProcess = currentProcessList.First();
                        notificationSystem.CreateDialog(Notifications.BpConnect.SuccessLoadEvents(currentProcessList.Count));

                        CurrentProcessArticleList = CurrentProcess.Articles.ToList();
                        processArticleListSubject.OnNext(CurrentProcessArticleList);
                    }
                }
            }
            catch (Exception e)
            {
                notificationSystem.CreateDialog(Notifications.BpConnect.ErrorFailedToLoadProcesses);
                Debug.LogError(e);
            }
            finally
            {
                RunningNetworkOperations.SetValueAndForceNotify(RunningNetworkOperations.Value - 1);
            }
        }

        /// <summary>
        /// Clears the current process and articles but leaves currentProcessList as it is.
        /// </summary>
        private void OnLoadProcessesError(BpConnectionError error)
        {
            ClearProcess();

            notificationSystem.CreateDialog(Notifications.BpConnect.ErrorFailedToLoadProcesses);
            Debug.LogError("Failed:" + error.Status.Message + "\r\n" + error.Exception.Message);
            RunningNetworkOperations.SetValueAndForceNotify(RunningNetworkOperations.Value - 1);
        }
        #endregion






        #region Export
        /// <summary>
        /// Posts the scene's item counts to the server. With a current process, it updates that
        /// process and reuses its event ID, date, name and type. Without one, it creates a process
        /// for the selected event named after the active preset. Either way the payload is a
        /// one-element process list serialized to JSON.
        /// </summary>
        public void ExportProcess()
        {
            if (bpConnection == null || !bpConnection.Connected)
            {
                notificationSystem.CreateDialog(Notifications.BpConnect.ErrorNotConnected);
                return;
            }

            if (Event == null || !Event.HasValue || Event.Value == null)
            {
                notificationSystem.CreateDialog(Notifications.BpConnect.ErrorExportNoEventSelect);
                return;
            }

            // A selected process must have an event ID, a date and a name. ProcessType is copied
            // as it is, even when empty.
            if (CurrentProcess != null)
            {
                if (!CurrentProcess.EventID.HasValue)
                {
                    notificationSystem.CreateDialog(Notifications.BpConnect.ErrorInvalidEventID);
                    Debug.LogError("Invalid process.EventID (null)");
                    return;
                }

                if (!CurrentProcess.ProcessDate.HasValue)
                {
                    notificationSystem.CreateDialog(Notifications.BpConnect.ErrorInvalidProcessDate);
                    Debug.LogError("Invalid process.ProcessDate (null)");
                    return;
                }

                if (string.IsNullOrEmpty(CurrentProcess.ProcessName))
                {
                    notificationSystem.CreateDialog(Notifications.BpConnect.ErrorInvalidProcessName);
                    Debug.LogError("Invalid process.ProcessName (IsNullOrEmpty)");
                    return;
                }
                //We have a process so lets construct a new BpUpdateProcess:
                List<BpUpdateProcessArticle> articles = CurrentSetupToBpUpdateProcessList();
                // ProcessDate is sent as text, formatted by DateUtil.ShortDate with DatePattern.
                BpUpdateProcess process = new BpUpdateProcess()
                {
                    EventID = CurrentProcess.EventID.Value.ToString(),

                    ProcessDate = DateUtil.ShortDate(DatePattern, CurrentProcess.ProcessDate.Value),
                    ProcessName = CurrentProcess.ProcessName,
                    ProcessType = CurrentProcess.ProcessType,
                    Articles = articles.ToArray()
                };

                //Adopt eventHost and processName and such
                BpUpdateProcessList exportList = new BpUpdateProcessList
                {
                    Processes = new BpUpdateProcess[]
                    {
                        process
                    }
                };

                BpUpdateProcessCommand command = new BpUpdateProcessCommand();
                // SerializeToJson writes the MessagePack-annotated list as JSON text, which
                // becomes the POST body.
                string serialized = MessagePackSerializer.SerializeToJson(exportList);
                Debug.Log("Send articles to bp:+\r\n" + serialized);
                RunningNetworkOperations.SetValueAndForceNotify(RunningNetworkOperations.Value + 1);
                bpConnection.SendPost(command, serialized, OnExportProcessSuccess, OnExportProcessError);
            }
            else
            {
                // Without a process, the selected event supplies the ID and date, so both must be
                // present.
                if (!Event.Value.ID.HasValue)
                {
                    notificationSystem.CreateDialog(Notifications.BpConnect.ErrorInvalidEventID);
                    return;
                }

                if (!Event.Value.Date.HasValue)
                {
                    notificationSystem.CreateDialog(Notifications.BpConnect.ErrorInvalidEventDate);
                    return;
                }

                // The name falls back to a fixed name when no preset is active; otherwise it is
                // the preset's name with the same prefix.
                string activePresetName = "AlvaVo-Mobiliar";
                if (activePresetSystem.HasPreset) {
                    activePresetName = "AlvaVo-" + activePresetSystem.Preset.Name;
                }

                // ProcessType is not set for a newly created process.
                BpUpdateProcess postProcess = new BpUpdateProcess()
                {
                    EventID = Event.Value.ID.Value.ToString(),
                    ProcessDate = DateUtil.ShortDate(DatePattern, Event.Value.Date.Value),
                    ProcessName = activePresetName,
                    Articles = CurrentSetupToBpUpdateProcessList().ToArray()
                };

                BpUpdateProcessList exportList = new BpUpdateProcessList
                {
                    Processes = new BpUpdateProcess[]
                    {
                        postProcess
                    }
                };

                BpUpdateProcessCommand command = new BpUpdateProcessCommand();

                string serialized = MessagePackSerializer.SerializeToJson(exportList);
                Debug.Log("Send a new process:" + activePresetName + " to BP:+\r\n" + serialized);
                RunningNetworkOperations.SetValueAndForceNotify(RunningNetworkOperations.Value + 1);

                bpConnection.SendPost(command, serialized, OnExportProcessSuccess, OnExportProcessError);
            }
        }

        /// <summary>
        /// Every export failure shows the connection-error dialog for the current server, whatever
        /// the status.
        /// </summary>
        private void OnExportProcessError(BpConnectionError error)
        {
            notificationSystem.CreateDialog(Notifications.Network.ConnectionError(bpConnection.IP, bpConnection.Port));

            Debug.Log("Error " + error.Exception.Message);
            RunningNetworkOperations.SetValueAndForceNotify(RunningNetworkOperations.Value - 1);
        }

        private void OnExportProcessSuccess(BpResponse response)
        {
            notificationSystem.CreateDialog(Notifications.BpConnect.SuccessExportProcess);

            Debug.Log("Success " + response.Message + " " + response.WWW?.ToString());
            RunningNetworkOperations.SetValueAndForceNotify(RunningNetworkOperations.Value - 1);
        }

        /// <summary>
        /// Create a CVS of list of all current Articles
        /// </summary>
        private void CurrArticlesListToCSV(IReadOnlyList<BpUpdateProcessArticle> articles)
        {
            //Pop up menu for the user to Select a file
            var exportsDir = Path.Combine(GetExportFolderPath(), "csv");

            // If the csv subfolder cannot be ensured, the file browser opens with a null start
            // folder.
            if (!fileSystem.TryEnsureDirectoryExistsAndHasWriteAccess(exportsDir))
            {
                Debug.LogError("Failed to create directory " + exportsDir);
                exportsDir = null;
            }
            
            // The file is written only from the browser callback, using the chosen path;
            // CsvReadWrite supplies the default file name.
            fileBrowserSystem.SaveFile(DefaultCsvExportFileBrowserTitle, exportsDir, CsvReadWrite.GenerateDefaultCsvName(), csvFilter, file =>
            {
                ExportCSVToFile(articles, file);
            });
        }
        
        
        
        /// <summary>
        /// Get the export folder. Will return null if not possible.
        /// </summary>
        private string GetExportFolderPath()
        {
            // Returns the exports folder inside the default writeable directory after making sure
            // it exists and is writeable. It returns null when either step fails.
            string path = fileSystem.GetDefaultWriteableDirectory();

            if (string.IsNullOrEmpty(path))
            {
                Debug.LogError("Unable to find writeable location for exports");
                return null;
            }

            path = Path.Combine(path, DefaultExportsFolderName);
            
            if (fileSystem.TryEnsureDirectoryExistsAndHasWriteAccess(path))
            {
                return path;
            }
            
            Debug.LogError("Unable to create directory for exports at " + path);
            return null;
        }
        
        
        /// <summary>
        /// Create a CVS of list of all current Articles
        /// </summary>
        private void ExportCSVToFile(IReadOnlyList<BpUpdateProcessArticle> articles, string path)
        {
            string[][] data;
            // There are two more rows than articles: a title row and a header row. Example: three
            // articles give five rows, with article i in row i + 2.
            data = new string[articles.Count + 1 + 1][];

            //Header
            data[0] = new string[1];
            // The first cell starts with a byte-order mark character, followed by a title with
            // today's date in day.month.year form.
            data[0][0] = $"\ufeff Artikelliste vom {DateTime.Now:dd.MM.yyyy}";

            //Header
            data[1] = new string[3];
            data[1][0] = "Name:";
            data[1][1] = "ID:";
            data[1][2] = "Anzahl:";
            

            for (int i = 0; i < articles.Count; i++)
            {
                // Name, ID and Count are already strings, built in
                // CurrentSetupToBpUpdateProcessList.
                data[i + 1 + 1] = new string[3];
                data[i + 1 + 1][0] = articles[i].Name;
                data[i + 1 + 1][1] = articles[i].ID;
                data[i + 1 + 1][2] = articles[i].Count;
            }
            CsvReadWrite.Save(data, path);
            string fileName = Path.GetFileName(path);
            // Success is judged by whether the file exists after the save, not by any result from
            // CsvReadWrite.
            notificationSystem.CreateDialog(File.Exists(path)
                ? Notifications.IO.CreateFileSuccess(fileName)
                : Notifications.IO.FailedToWriteFile(fileName));
        }
        #endregion


        //Public Methods
        public void ExportAsCSV()
        {
            // Builds the export list from the scene and hands it to the save-file flow. The file
            // is written only if the user picks a path.
            Debug.Log("started csv export");
            List<BpUpdateProcessArticle> updateArticles = CurrentSetupToBpUpdateProcessList();

            CurrArticlesListToCSV(updateArticles);
        }

        /// <summary>
        /// Counts the exportable scene items per item ID and returns one article per ID, with its
        /// count, display name and UUID from the matching prefab. ExportProcess and ExportAsCSV
        /// both use this.
        /// </summary>
        public List<BpUpdateProcessArticle> CurrentSetupToBpUpdateProcessList()
        {
            IEnumerable<IAddressableItemPrefab> prefabs = itemRepo.GetAllItemPrefabs();
            Dictionary<int, int> counter = new Dictionary<int, int>();
            Dictionary<int, IAddressableItemPrefab> idToPrefab = new Dictionary<int, IAddressableItemPrefab>();
            foreach (var item in prefabs)
            {
                // Add throws on a duplicate unique id, so prefab ids must be unique.
                idToPrefab.Add(item.GetUniqueId(), item);
                Debug.Log(item.GetUUID());
            }

            List<BpUpdateProcessArticle> updateList = new List<BpUpdateProcessArticle>();

            // Count all items that are currently on scene:
            foreach (Item currItem in instanceManager.AllExportableItems)
            {
                // Items with an ID of 0 or less are left out of the count.
                if (currItem.ID <= 0)
                    continue;

                if (!counter.ContainsKey(currItem.ID))
                {
                    counter[currItem.ID] = 0;
                }

                // Example: items with IDs 5, 5, 7 and 0 give the counts {5: 2, 7: 1}.
                counter[currItem.ID] += 1;
            }

            // Build the export list:
            foreach (int key in counter.Keys)
            {
                // Every counted ID must belong to a prefab; otherwise the indexer throws
                // KeyNotFoundException. Commas become underscores so names do not add columns in
                // the CSV export.
                string groupName = idToPrefab[key].GetVariantGroup().GetGroupName().Replace(",", "_");
                string variantName = idToPrefab[key].GetVariantName().Replace(",", "_");

                // Add the new export item:
                updateList.Add(new BpUpdateProcessArticle
                {
                    Count = counter[key].ToString(),
                    ID = key.ToString(),
                    Name = $"{groupName} {variantName}",
                    UUID = idToPrefab[key].GetUUID()
                });
            }

            // The name is the group name and the variant name joined by a space.
            return updateList;
        }


        // Additional Methoding
        public void ClearStockCache()
        {
            // Emptied in place; subscribers receive the same Values view, now empty.
            StockCache.Clear();
            stockChangedSubject.OnNext(StockCache.Values);
        }

        /// <summary>
        /// Disposes the subscription container. The subjects and reactive properties are not
        /// completed here.
        /// </summary>
        public void Dispose()
        {
            compositeDisposable?.Dispose();
        }
    }
}
