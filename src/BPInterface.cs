/*
 * Bridges the Unity scene and the hosting web page. JSON from the page is parsed into BPDataJSON
 * and handed to the Web.Browser component, which loads a project or a box room. The current setup
 * is serialized back as JSON holding the scene identifier, the project data and the article list.
 * Outgoing data reaches the page through the native CallFunction, and an endpoint name of
 * "DebugMode" suppresses that call. The web token from the last load is kept and written into
 * every export, and the [Button] methods run these paths from the inspector.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using EasyButtons;
using Infrastructure.ReactiveBindings.UI;
using Main.Galmeno.Manager.Region;
using Manager;
using Model.Behaviour;
using Newtonsoft.Json;
using Plugins.GalreVik.Scenes;
using Plugins.GalreVik.Scenes.Rooms;
using Plugins.Spaghetti.GalreVik.BpConnect.GET.Process;
using Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess;
using Plugins.Spaghetti.GalreVik.UI;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Systems;
using Systems.ScreenCapturing;
using UniRx;
using UnityEngine;
using Zenject;

public class InterfaceBPBrowser : Presenter
{
    private AvatarSystem avatarSystem;
    private Systems.Persistence.ProjectSystem projectSystem;
    private PersistenceManager persistenceManager;
    private SceneSystem sceneSystem;
    private RoomSystem roomSystem;
    private BoxScenes boxScenes;
    private NotificationSystem notificationSys;
    private Systems.Persistence.Presets.PresetSystem presetSystem;
    private Systems.Persistence.MessagePacks.Project.Factory projectFac;
    private RegionManager regionManager;
    private Web.Browser browser;
    private ExportManager exportManager;
    private ScreenCaptureSystem screenCaptureSystem;
    private Welnotia.BpInterface bpInterface;
    /// <summary>
    /// Null until LoadRoomForBP or LoadBoxRoomForBP runs. GetCurrentBPDataJSON writes whatever
    /// value this field holds at that moment.
    /// </summary>
    private string webToken;

    /// <summary>
    /// Functions bound to "__Internal" are resolved from code linked into the player build (in
    /// WebGL, its JavaScript plugins), so they are unavailable in the editor.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void SetScreenshot(byte[] array, int byteLength, string fileName);
    [DllImport("__Internal")]
    private static extern void OnALVAVOReady();
    [DllImport("__Internal")]
    private static extern void CallFunction(string functionName, string data);

    [Header("DEBUG")]
    public string BoxFileURL = "";

    [Inject]
    private void Inject(AvatarSystem avatarSystem, Systems.Persistence.ProjectSystem projectSystem, PersistenceManager persistenceManager, SceneSystem sceneSystem, RoomSystem roomSystem, BoxScenes boxScenes, NotificationSystem notificationSys, Systems.Persistence.Presets.PresetSystem presetSystem, RegionManager regionManager, ExportManager exportManager, ScreenCaptureSystem screenCapSys, Welnotia.BpInterface bpInterface) {
        this.avatarSystem = avatarSystem;
        this.projectSystem = projectSystem;
        this.persistenceManager = persistenceManager;
        this.sceneSystem = sceneSystem;
        this.roomSystem = roomSystem;
        this.boxScenes = boxScenes;
        this.notificationSys = notificationSys;
        this.presetSystem = presetSystem;
        this.regionManager = regionManager;
        this.exportManager = exportManager;
        this.screenCaptureSystem = screenCapSys;
        this.bpInterface = bpInterface;

        // Web.Browser is looked up on the same GameObject, and the load methods and
        // GetCurrentBPDataJSON all dereference it.
        browser = GetComponent<Web.Browser>();

        // Every byte array published by the capture system goes to SendScreenshotToServer, which
        // filters it with its own guards.
        screenCaptureSystem.ScreenBytesForWeb.Subscribe(SendScreenshotToServer);

    }

    private void Start() {
        DestroyImmediate(this);
    }

    bool initDone = false;

    [Button]
    public void TestBoxFileLoadFromURL()
    {
        // Builds a request shaped like one from the page, serializes it and feeds it through the
        // normal string entry point, so the JSON parsing is exercised too.
        var bpRoom = JsonConvert.DeserializeObject<BPSceneData>("{\"SceneUUID\":\"6ba5c69e-7380-4da3-abcb-7a2c7f732d5d\",\"Items\":[{\"Name\":\"TestArtikel\",\"Id\":\"99\",\"Count\":\"99\"}]}");
        var testdata = new BPItem[] { new BPItem("TestItem", "TestID", 99, "400D1CC9-D1EF-4269-AB1F-53FF29528349") };
        var data = new BPSceneData("6ba5c69e-7380-4da3-abcb-7a2c7f732d5d", null, testdata);

        var testobject = new BPDataJSON(bpRoom, BoxFileURL, "ASDFGHJKL--TEST--WEBTOKEN--LKJHGFDSA");

        Debug.Log(testobject.BPSceneData.SceneUUID);
        Debug.Log(testobject.BPSceneData.Items[0].Name);
        Debug.Log(testobject.BPSceneData.Items[0].Id);
        Debug.Log(testobject.BPSceneData.Items[0].Count);

        this.LoadBoxRoomForBP(JsonConvert.SerializeObject(testobject));

    }

    [Button]
    public void TestLoadBPRoom()
    {
        var bpRoom = JsonConvert.DeserializeObject<BPSceneData>("{\"SceneUUID\":\"6ba5c69e-7380-4da3-abcb-7a2c7f732d5d\",\"Items\":[{\"Name\":\"TestArtikel\",\"Id\":\"99\",\"Count\":\"99\"}]}");
        var testdata = new BPItem[] { new BPItem("TestItem", "TestID", 99, "400D1CC9-D1EF-4269-AB1F-53FF29528349") };
        var data = new BPSceneData("6ba5c69e-7380-4da3-abcb-7a2c7f732d5d", null, testdata);

        var testobject = new BPDataJSON(bpRoom, "https://www.portal.example/alvavo/addressed-asset/default-project/default.alvavo", "ASDFGHJKL--TEST--WEBTOKEN--LKJHGFDSA");

        Debug.Log(testobject.BPSceneData.SceneUUID);
        Debug.Log(testobject.BPSceneData.Items[0].Name);
        Debug.Log(testobject.BPSceneData.Items[0].Id);
        Debug.Log(testobject.BPSceneData.Items[0].Count);

        this.LoadRoomForBP(JsonConvert.SerializeObject(testobject));

    }

    [Button]
    public void TestSVGExport()
    {
        this.GetLayoutSVG("DebugMode");
    }

    [Button]
    public void TestSnapshotExport()
    {
        this.GetScreenshot("DebugMode");
    }

    [Button]
    public void TestExportArticleList()
    {
        // With "DebugMode" the JSON is only returned. It is written to exported.json in the
        // working directory, and TestImportArticleList reads that file back as a round trip.
        var rtn = GetCurrentBPDataJSON("DebugMode");
        System.IO.File.WriteAllText("exported.json", rtn);


    }

    [Button]
    public void TestImportArticleList()
    {
        var json = System.IO.File.ReadAllText("exported.json");

        LoadRoomForBP(json);

    }

    [Button]
    public void CheckActivePreset()
    {
        if(presetSystem.ActivePreset == null)
        {

            Debug.Log("Active Preset is null !!!!!!");
            return;
        }
        Debug.Log($"Active Preset is {presetSystem.ActivePresetName}");
    }

    //Load a Welnotia Space
    public void LoadRoomForBP(string json)
    {
        // The JSON must hold BPSceneData, ProjectURI and WebToken at its top level, the same shape
        // that GetCurrentBPDataJSON produces.
        var bpDataJSON = JsonConvert.DeserializeObject<BPDataJSON>(json);
        var bpRoomData = bpDataJSON.BPSceneData;
        // The token is stored before loading starts, so later exports carry the token of this
        // load.
        webToken = bpDataJSON.WebToken;
        browser.SetSceneID(bpRoomData.SceneUUID);
        StartCoroutine(browser.LoadProjectBP(bpRoomData, bpDataJSON.ProjectURI, webToken));

    }

    public void LoadBoxRoomForBP(string json)
    {
        var bpDataJSON = JsonConvert.DeserializeObject<BPDataJSON>(json);
        var bpRoomData = bpDataJSON.BPSceneData;
        webToken = bpDataJSON.WebToken;
        browser.SetSceneID(bpRoomData.SceneUUID);

        // The parsing is the same as in LoadRoomForBP; only the browser routine differs,
        // LoadBoxRoomBP instead of LoadProjectBP.
        StartCoroutine(browser.LoadBoxRoomBP(bpRoomData, bpDataJSON.ProjectURI, webToken));

    }

    /// <summary>
    /// Forwards bytes only when initDone is set, the capture was a manual trigger, and bytes exist.
    /// </summary>
    private void SendScreenshotToServer(byte[] screenBytes){
        if (!initDone)
            return;

        if (!screenCaptureSystem.ManualTrigger)
            return;

        if(screenBytes == null)
            return;

        var dataBytes64 = Convert.ToBase64String(screenBytes);

        // The page receives the base64 data and then the file name, joined by
        // ConvertStringArrayToString with a ';' after each.
        string[] jsTransferArray = new string[]{
                dataBytes64,
                GetUnqiueFileName()
            };

        CallFunction("SetScreenshotFromAlvavo", ConvertStringArrayToString(jsTransferArray));
    }

    public void GetScreenshot(string endpointFunc)
    {
        StartCoroutine(ExportScreenshot(endpointFunc));
    }

    private string GetUnqiueFileName()
    {
        // The timestamp comes from the local clock with second resolution and has the form date
        // digits, an underscore, then six time digits.
        var timestamp = DateTime.Now.ToString("yyyyMMdd_hhmmss");

        return "screenshot_" + timestamp + ".jpg";
    }

    IEnumerator ExportScreenshot(string endpointFunc)
    {
        screenCaptureSystem.ScreenshotPreparation();

        // Waiting one frame after ScreenshotPreparation lets its changes render before
        // RecordScreen captures.
        yield return Observable.NextFrame();
        StartCoroutine(screenCaptureSystem.RecordScreen());
        // Polls once per frame until the capture system publishes non-null bytes. There is no
        // timeout, so the coroutine keeps waiting as long as the value stays null.
        while (screenCaptureSystem.ScreenBytesForWeb.Value == null)
        {
            yield return null;
        }

        // The bytes sent come from GetScreenshotForWebInBytes, not from the polled
        // ScreenBytesForWeb value.
        var dataBytes64 = System.Convert.ToBase64String(screenCaptureSystem.GetScreenshotForWebInBytes());

        string[] jsTransferArray = new string[]{
                dataBytes64,
                GetUnqiueFileName()
            };

        if (!endpointFunc.Equals("DebugMode"))
            CallFunction(endpointFunc, ConvertStringArrayToString(jsTransferArray));
    }

    public string GetLayoutSVG(string endpointFunc)
    {
        // The export runs and SvgString is read in the same call, so the result is whatever
        // ExportLayoutPlanSVG left in SvgString.
        exportManager.ExportLayoutPlanSVG();

        return exportManager.SvgString.Value;
    }


    /// <summary>
    /// Appends ';' after every element, including the last, so ["abc", "x.jpg"] becomes
    /// "abc;x.jpg;" and an empty array gives "". A ';' inside an element is not escaped.
    /// </summary>
    private static string ConvertStringArrayToString(string[] array)
    {

        var builder = new System.Text.StringBuilder();
        foreach (var element in array)
        {
            builder.Append(element);
            builder.Append(';');
        }
        return builder.ToString();
    }

    public string GetCurrentBPDataJSON(string endpointFunc)
    {
        try {

        // Each article's Count is text parsed with int.Parse. A non-numeric value throws and falls
        // into the catch below, as does a failure in any later call.
        var articlesFromMW = bpInterface.CurrentSetupToBpUpdateProcessList();
        List<BPItem> articleList = new List<BPItem>();

        foreach(var article in articlesFromMW){
            articleList.Add(
                new BPItem(
                    article.Name,
                    article.ID,
                    int.Parse(article.Count),
                    article.UUID                   
                )
            );
        }

        //To prevent unloading just create a new preset
        var preset = presetSystem.Create("BP");
        presetSystem.AddPreset(preset);

        // Settings carries the whole project as base64 from ProjectSystem. ProjectURI is the
        // browser's default project path, not the URI of the last load.
        var data = JsonConvert.SerializeObject(new BPDataJSON(new BPSceneData(sceneSystem.CurrentScene.GetIdentifier(), projectSystem.AsBase64(), articleList.ToArray()), browser.DefaultProjectPath, webToken));

        if(!endpointFunc.Equals("DebugMode"))
         CallFunction(endpointFunc, data);
        return data;
        }catch(Exception e){
            Debug.Log(e);
        }
        // After a caught exception, callers get a BPDataJSON with null scene data and empty
        // ProjectURI and WebToken instead of an exception.
        return JsonConvert.SerializeObject( new BPDataJSON(null, "", ""));
    }


    public void LoadArticleListFromJson(string json){
        var bpArticle = JsonConvert.DeserializeObject<BpProcessArticle[]>(json);
        // A JSON null literal deserializes to null and is skipped, while a malformed string throws
        // from DeserializeObject.
        if(bpArticle != null) bpInterface.LoadArticleList(bpArticle);
    }


    /// <summary>
    /// Conditional removes every call to Log unless DEBUG_INTERFACEBPBROWSER is defined, and the
    /// body is empty either way.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_INTERFACEBPBROWSER")]
    private static void Log(string msg) { }
}

/// <summary>
/// Holds one article line; Count is numeric here, although the source articles carry it as text.
/// </summary>
public class BPItem
{
    public string Name;
    public string Id;
    public int Count;
    public string UUID;

    public BPItem(string name, string id, int count, string uuid)
    {
        Name = name;
        Id = id;
        Count = count;
        UUID = uuid;
    }
}

public class BPSceneData
{
    public string SceneUUID;
    public string Settings;
    public BPItem[] Items;

    public BPSceneData(string sceneUUID, string settings, BPItem[] items)
    {
        SceneUUID = sceneUUID;
        Settings = settings;
        Items = items;
    }

}

/// <summary>
/// The envelope exchanged with the page in both directions. Newtonsoft uses the public field names
/// as the JSON keys.
/// </summary>
public class BPDataJSON
{
    public BPSceneData BPSceneData;
    public string ProjectURI;
    public string WebToken;

    public BPDataJSON(BPSceneData bpRoomData, string projectURI, string webToken)
    {
        BPSceneData = bpRoomData;
        ProjectURI = projectURI;
        WebToken = webToken;
    }
}
