#if UNITY_EDITOR || LOG
#define DEBUG_NESTEDUI
#endif

using System.Diagnostics;
using System.Linq;
using Infrastructure.ReactiveBindings.UI;
using JetBrains.Annotations;
using Plugins.GalreVik.Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Plugins.GalreVik.UI.NestedUI {
    /// <summary>
    /// The Inject Canvas can inject the current scene as a child of the Root Canvas. This is needed where there are USS
    /// with a RootCanvas and sub-scenes that should be children of the RootCanvas hierarchically. Do not use
    /// ReactiveBindings#PersistentScene to avoid mixing hierarchies.
    /// How this works:
    /// - Add this (CanvasChild) script to a prefab of `Canvas` which has a `Presenter` component attached to it. (it
    /// probably already has the Presenter attached)
    /// - This prefab will be loaded from an USS and CanvasChild will be injected by the `RootCanvas`
    /// - Then, this script will add a placeholder Object for the entire prefab as a child of the Root Canvas.
    /// Depending on `keepThisGameObject` the GameObject this script is attached to will either be kept as an child
    /// of the current scene or destroyed.
    /// - The current scene will then be unloaded using Presenter.BindScene
    /// If you mess up this script, you'll produce weird broken stuff. So be aware this thing is hard to debug as it
    /// will mess up your Hierarchy instead of Debug.Log
    /// </summary>
    public class CanvasChild : Presenter {
        [Tooltip("Should the this gameobject be destroyed or kept alive")]
        bool keepThisGameObject = true;
        
        [Tooltip("Should this scene be unloaded after reparenting")]
        bool unloadScene = true;
        
        [Tooltip("How all CanvasChilds will be ordered. Higher means lower in the hierarchy. Overwritten bei Canvas.SortOrder")]
        int order;
        string sceneName;
        bool updateRanAtLeastOnce = false;
        RootCanvas root;
        InterfaceScene sceneInfo;


        
        [Zenject.Inject, UsedImplicitly]
        void Inject(RootCanvas r, InterfaceScene.Factory interfaceSceneFactory) {
            sceneName = gameObject.scene.name;
            root = r;
            sceneInfo = interfaceSceneFactory.Create(sceneName);
        }

        void Start() {
            var canvas = GetComponent<Canvas>();
            if (canvas != null) {
                order = canvas.sortingOrder;
            }
            var go = new GameObject($"{name}.{order}", typeof(RectTransform));
            if (go == null) {
                Debug.LogError($"Failed to create RectTransform {name}.{order}");
                return;
            }
            if (root == null) {
                Debug.LogError($"Failed to inject root into {gameObject.name}");
                return;
            }

            var childOrder = go.AddComponent<CanvasChildOrder>();
            childOrder.Order = order;


            go.transform.SetParent(root.transform);

            var i = root.transform.childCount - 1;
            for (var j = root.transform.childCount - 1; j >= 0; j--) {
                var s = root.transform.GetChild(j);
                if (s.Equals(go.transform)) { continue; }
                var t = s.GetComponent<CanvasChildOrder>();
                if (t == null) {
                    continue;
                }
                if (order > t.Order) {
                    break;
                }

                i = j;
            }
            
            go.transform.SetSiblingIndex(i);
            

            var selfRt = GetComponent<RectTransform>();

            var rt = go.GetComponent<RectTransform>();
            if (rt != null) {
                rt.anchorMin = new Vector2(0, 0);
                rt.anchorMax = new Vector2(1, 1);
                rt.anchoredPosition = new Vector2(0, 0);
                rt.pivot = Vector2.zero;
                rt.sizeDelta = Vector2.zero;
                rt.localScale = Vector3.one;
            }

            if (keepThisGameObject) {
                transform.SetParent(go.transform, true);
                var textToken = GetComponents<Canvas>();
                var scaler = GetComponents<CanvasScaler>();
                var raycaster = GetComponents<GraphicRaycaster>();
                var animator = GetComponents<Animator>();
                foreach (var t in raycaster.ToArray()) {
                    Destroy(t);
                }
                foreach (var t in scaler.ToArray()) {
                    Destroy(t);
                }
                foreach (var t in textToken.ToArray()) {
                    Destroy(t);
                }
                foreach (var t in animator.ToArray()) {
                    Destroy(t);
                }
                if (selfRt != null) {
                    selfRt.anchorMin = new Vector2(0, 0);
                    selfRt.anchorMax = new Vector2(1, 1);
                    selfRt.anchoredPosition = new Vector2(0, 0);
                    selfRt.pivot = Vector2.zero;
                    selfRt.sizeDelta = Vector2.zero;
                    selfRt.localScale = Vector3.one;
                }
            }
            else {
                for (var j = transform.childCount - 1; j >= 0; j--) {
                    transform.GetChild(j).transform.SetParent(go.transform, false);
                }
            }

            Canvas.ForceUpdateCanvases();
        }

        

        void Update() {
            var s = SceneManager.GetSceneByName(sceneName);
            if (updateRanAtLeastOnce || !s.isLoaded) {
                return;
            }

            if (unloadScene) {
                UnloadThisSceneCoroutine();
            }

            updateRanAtLeastOnce = true;
        }

        void UnloadThisSceneCoroutine() {
            Bind(sceneInfo.UnloadScene()).OnComplete(OnUnloadComplete);
        }

        void OnUnloadComplete() {
            if (keepThisGameObject) {
                Destroy(this);
            }
        }

        [Conditional("DEBUG_NESTEDUI")]
        static void Log(string msg) {
        }

    }
}
