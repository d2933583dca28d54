/*
 * Hides its GameObject on selected build types. Awake turns the component off, then turns it on
 * either at once or each time a given IHideTrigger's OnInitDone stream emits true. Every enable
 * runs OnEnable, which passes each entry of TargetBuilds to ProductSpecific.ExecuteIfBuild and, on
 * a matching callback, deactivates the object and sets done. Update destroys this component once
 * done is set.
 */
using System;
using Plugins.Spaghetti.GalreVik.Util.ProductSpecific;
using Systems.SceneLoading.UI;
using UniRx;
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.Behaviour
{
    /// <summary>
    /// This component disables the target game object in Awake if it should be hidden on the current platform.
    /// </summary>
    public class HideOnPlatform : MonoBehaviour
    {
        [Tooltip("Select all Builds where this should be hidden")]
        public ProductSpecific.BuildType[] TargetBuilds;

        public Component Trigger;

        void Awake()
        {
            if (enabled)
            {
                enabled = false; // Don't allow users to change it manually, this should be set by a trigger only
            }

            if (Trigger != null)
            {
                // Case: Trigger provided manually
                var hideTrigger = Trigger as IHideTrigger;
                if (hideTrigger != null)
                {
                    // Each emitted value sets enabled, so true runs OnEnable and the build check.
                    // AddTo disposes the subscription together with this component.
                    hideTrigger.OnInitDone()
                        .Subscribe(v => enabled = v)
                        .AddTo(this);
                }
                else
                {
                    Debug.LogWarning($"Warning: Given component {Trigger} does not implement IHideTrigger.");
                }
            }
            else
            {
                enabled = true;
            }
        }

        private bool done = false;
        public void Update()
        {
            if (done)
            {
                Destroy(this);
            }
        }

        private void OnEnable()
        {
            done = false;
            foreach (var build in TargetBuilds)
            {
                if (done)
                    break;

                // The callback scans the list again: the object is activated for each earlier
                // entry that differs and deactivated at the match. For example, with TargetBuilds
                // {A, B} and build B, it is set active, then inactive.
                ProductSpecific.ExecuteIfBuild(build, () =>
                {
                    for (var index = 0; index < TargetBuilds.Length; index++)
                    {
                        var buildType = TargetBuilds[index];
                        if (buildType == build)
                        {
                            gameObject.SetActive(false);
                            done = true;
                            break;
                        }
                        else
                        {
                            gameObject.SetActive(true);
                        }
                    }
                });
            }
        }
    }
}
