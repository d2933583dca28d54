/*
 * On start, unless the toolbar's Presets object exists and is active, moves this object 405.25
 * units along x and removes this component.
 */
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Systems.SceneLoading.Scenes;

public class RepositionExportUI: MonoBehaviour
{
    UIInfo uiInfo;

    private void Start() {
        if(GameObject.Find("UI/ToolbarCanvas.6/ToolbarCanvas/Toolbar/Horizontal Flow/Presets") is var g && g != null && g.activeInHierarchy) return;
        gameObject.transform.position += new Vector3(405.25f,0,0);
        Destroy(this);
    }



}
