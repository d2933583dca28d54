/*
 * Shows and edits a toggleable light on the selected item: an on/off toggle and up to three
 * rotation sliders, one per axis. Bind subscribes each control so a change goes through
 * LightManager or TransformationManager to the current selection, refreshes the panel, then pushes
 * an undo step to DoUndoManager. UpdateVisibility sets the toggle, hides the sliders the item's
 * Rotateable does not allow and copies the current angles into the sliders. The handlers refresh
 * through UpdateVisibilityInternal, which does the same except for copying the angles.
 */
using System;
using System.Collections.Generic;
using Model.Behaviour;
using Model.Behaviour.Colorables;
using UnityEngine;

using Main.Galmeno.Application.Model.Behaviour;
using TMPro;
using UniRx;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.ColorPicker;

using Zenject;
using Plugins.Spaghetti.GalreVik.Util.Parser;
using Plugins.UISetExtensions;
using Manager;

namespace Systems.DetailItemSubViews
{
    public class LightDetailSubView : DetailItemSubView
    {
        public Toggle LightButtonToggle;

        public TMP_Text LightAngleLabelZ;
        public TMP_Text LightAngleLabelX;
        public TMP_Text LightAngleLabelY;
        public Slider LightAngleSliderZ;
        public Slider LightAngleSliderX;
        public Slider LightAngleSliderY;

        private LightManager lightManager;
        private TransformationManager transformationManager;
        private DoUndoManager doUndoManager;

        /// <summary>
        /// Zenject calls this before use; Bind's handlers rely on all three managers.
        /// </summary>
        [Inject]
        void Inject(LightManager lightManager, TransformationManager transformationManager, DoUndoManager doUndoManager)
        {
            this.lightManager = lightManager;
            this.transformationManager = transformationManager;
            this.doUndoManager = doUndoManager;
        }

        public override bool CheckVisibility<T>(Item _item)
        {
            return base.CheckVisibility<ToggleableLight>(_item);
        }

        public override bool NeedsColorPicker(Item item, ColorPickerControl colorPickerControl)
        {
            // Takes the colour from the first Colorable on the item or any of its children.
            colorPickerControl.CurrentColor = item.GetComponentInChildren<Colorable>().Color;
            return true;
        }

        public override void Bind()
        {
            // The toggle acts on the whole selection through LightManager, not only on item;
            // AddTo(this) disposes the subscription when this component is destroyed.
            LightButtonToggle.OnValueChangedAsObservable().Subscribe(value =>
                {
                    lightManager.SetEnabledForSelected(value);

                    //refresh UI
                    if (item)
                    {
                        // The check above uses Unity's object truthiness, so with no live item the
                        // refresh is skipped while the undo push below still runs.
                        UpdateVisibilityInternal(item, previewItems);
                    }

                    // Every value change pushes its own undo step, so dragging a slider records
                    // one step per change event.
                    doUndoManager.Push();
                })
                .AddTo(this);
        
            LightAngleSliderZ.OnValueChangedAsObservable().Subscribe(value =>
                {
                    // The slider value is passed as the Z Euler angle for the selection; the X and
                    // Y handlers below follow the same pattern.
                    transformationManager.RotateSelectedEulerZ(value);
    
    
                    //refresh UI
                    if (item)
                    {
                        UpdateVisibilityInternal(item, previewItems);
                    }

                    doUndoManager.Push();
                })
                .AddTo(this);
        
            LightAngleSliderX.OnValueChangedAsObservable().Subscribe(value =>
                {
                    transformationManager.RotateSelectedEulerX(value);
    
    
                    //refresh UI
                    if (item)
                    {
                        UpdateVisibilityInternal(item, previewItems);
                    }

                    doUndoManager.Push();
                })
                .AddTo(this);
        
            LightAngleSliderY.OnValueChangedAsObservable().Subscribe(value =>
                {
                    transformationManager.RotateSelectedEulerY(value);
    
    
                    //refresh UI
                    if (item)
                    {
                        UpdateVisibilityInternal(item, previewItems);
                    }

                    doUndoManager.Push();
                })
                .AddTo(this);
        }

        /// <summary>
        /// Unlike UpdateVisibility it never writes the slider values, so a refresh from a slider
        /// handler leaves the dragged value in place.
        /// </summary>
        private void UpdateVisibilityInternal(Item _item, List<Item> previewItems)
        {
            base.UpdateVisibility(_item, previewItems);

            ToggleableLight light = _item.GetComponentInChildren<ToggleableLight>();
            LightButtonToggle.Set(light.AffectedLight.enabled);

            // Rotateable for Light Angles
            Rotateable rotateable = _item.GetComponentInChildren<Rotateable>();
            // All three axes are hidden first and only re-shown for axes the Rotateable allows, so
            // an item without a Rotateable shows no angle sliders.
            SetLightAngleVisibilityX(false);
            SetLightAngleVisibilityY(false);
            SetLightAngleVisibilityZ(false);

            if (rotateable != null)
            {
                if (rotateable.RotateableInX)
                {
                    SetLightAngleVisibilityX(true);
                }

                if (rotateable.RotateableInY)
                {
                    SetLightAngleVisibilityY(true);
                }

                if (rotateable.RotateableInZ)
                {
                    SetLightAngleVisibilityZ(true);
                }
            }
        }

        public override void UpdateVisibility(Item _item, List<Item> previewItems)
        {
            base.UpdateVisibility(_item, previewItems);

            ToggleableLight light = _item.GetComponentInChildren<ToggleableLight>();
            LightButtonToggle.Set(light.AffectedLight.enabled);

            // Rotateable for Light Angles
            Rotateable rotateable = _item.GetComponentInChildren<Rotateable>();
            SetLightAngleVisibilityX(false);
            SetLightAngleVisibilityY(false);
            SetLightAngleVisibilityZ(false);

            if (rotateable != null)
            {
                if (rotateable.RotateableInX)
                {
                    SetLightAngleVisibilityX(true);
                }

                if (rotateable.RotateableInY)
                {
                    SetLightAngleVisibilityY(true);
                }

                if (rotateable.RotateableInZ)
                {
                    SetLightAngleVisibilityZ(true);
                }
            }

            // Runs after visibility is settled and copies the current angles into the sliders.
            UpdateLightAngels(_item);
        }

        private void SetLightAngleVisibilityX(bool visible)
        {
            LightAngleLabelX.gameObject.SetActive(visible);
            LightAngleSliderX.gameObject.SetActive(visible);
        }

        private void SetLightAngleVisibilityY(bool visible)
        {
            LightAngleLabelY.gameObject.SetActive(visible);
            LightAngleSliderY.gameObject.SetActive(visible);
        }

        private void SetLightAngleVisibilityZ(bool visible)
        {
            LightAngleLabelZ.gameObject.SetActive(visible);
            LightAngleSliderZ.gameObject.SetActive(visible);
        }

        /// <summary>
        /// For each axis the angle comes from the parent's local rotation when the matching
        /// RotateAroundParent flag is set, otherwise from the Rotateable's own, as Unity Euler
        /// angles in 0 to 360. With several Rotateables each pass overwrites the sliders, so the
        /// last one found wins.
        /// </summary>
        private void UpdateLightAngels(Item item)
        {
            // Rotateable for Light Angles
            Rotateable[] rotateables = item.GetComponentsInChildren<Rotateable>();
            foreach (Rotateable r in rotateables)
            {
                LightAngleSliderX.Set(r.RotateAroundParentX ? r.transform.parent.localRotation.eulerAngles.x : r.transform.localRotation.eulerAngles.x);
                LightAngleSliderY.Set(r.RotateAroundParentY ? r.transform.parent.localRotation.eulerAngles.y : r.transform.localRotation.eulerAngles.y);
                LightAngleSliderZ.Set(r.RotateAroundParentZ ? r.transform.parent.localRotation.eulerAngles.z : r.transform.localRotation.eulerAngles.z);
            }
        }
    }
}
