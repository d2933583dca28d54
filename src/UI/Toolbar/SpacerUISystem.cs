/*
 * Binds a toolbar of spacing and interval input fields and four rule toggles to the
 * PlacementManager's table-placement parameters. Picking a rule toggle copies that rule's values
 * from placementManager.activeRuleSet into the manager and into the fields, while the None rule
 * zeroes them. Editing a field first checks every field of the current rule against fixed
 * minimums, then writes the value into the manager and realigns the selected items on one axis. A
 * field below its minimum drops the toolbar back to the None rule. lastActiveToggle and initDone
 * are the shared state: handlers ignore events until Inject finishes, and each toggle handler
 * compares against lastActiveToggle to tell a new choice from a repeat.
 */
using System;
using Controller;
using JetBrains.Annotations;
using Manager;
using Plugins.Spaghetti.GalreVik.UI.InputFields;
using Systems.ExitPaths.RuleSet;
using Main.Galmeno.Manager.Region;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using GalreVik.Main.Spaghetti.Regioninfo;

namespace UI.Toolbar
{
    public class SpacerUISystem : MonoBehaviour
    {
        /// <summary>
        /// Spacing between tables on the X and Z axes. Both fields feed LimitCheck and
        /// AlignSelectedItemsOnAxis, and IsAnySmallerThanMinimum reads their DecimalValue directly
        /// rather than the manager's copy.
        /// </summary>
        public DecimalInputField      SpacerXInputField;
        public DecimalInputField      SpacerZInputField;
        /// <summary>
        /// Integer counts for the first and second interval. Under the Gala rule the minimum check
        /// requires the first pair to be exactly 2 and the second pair to be exactly 4.
        /// </summary>
        public IntegerInputFieldTMP   FirstIntervalX;
        public IntegerInputFieldTMP   FirstIntervalY;
        public IntegerInputFieldTMP   SecondIntervalX;
        public IntegerInputFieldTMP   SecondIntervalY;
        /// <summary>
        /// Extra spacing after each interval. Under Gala the after-first pair must stay at least .6
        /// and the after-second pair at least 1.2.
        /// </summary>
        public DecimalInputFieldTMP      SpacerXAfterFirstInterval;
        public DecimalInputFieldTMP      SpacerYAfterFirstInterval;
        public DecimalInputFieldTMP      SpacerXAfterSecondInterval;
        public DecimalInputFieldTMP      SpacerYAfterSecondInterval;
        
        /// <summary>
        /// Shows the current region as the county name followed by the country name. Only
        /// ChangeRuleSetLabel writes it.
        /// </summary>
        public Text   ruletSetDebuggerLabel;
        
        /// <summary>
        /// RowsZRulesToggle selects SeatRuleType.RowsY. The handlers change these toggles through
        /// SetIsOnWithoutNotify, so rewriting their state doesn't re-enter the handlers.
        /// </summary>
        public Toggle NoRulesToggle;
        public Toggle RowsXRulesToggle;
        public Toggle RowsZRulesToggle;
        public Toggle GalaRulesToggle;
        /// <summary>
        /// Toggle whose rule was last applied. Each toggle handler returns early when its own
        /// toggle is already the last active one and just forces it back on, so clicking the active
        /// rule neither switches it off nor reloads its values.
        /// </summary>
        Toggle lastActiveToggle;
        
        /// <summary>
        /// Shown only when the region carries a non-empty warning notice, and the notice text goes
        /// into the first Text found beneath it.
        /// </summary>
        public GameObject RegionInfoWarningTab;

        PlacementManager            placementManager;
        RuleSetsContainer           rules;

        /// <summary>
        /// Stays false while Inject wires up subscriptions and sets the starting toggle, so values
        /// pushed during setup don't reach LimitCheck or the toggle handlers.
        /// </summary>
        bool initDone = false;

        /// <summary>
        /// Tells LimitCheck which field changed, and so which PlacementManager property to write.
        /// </summary>
        private enum ValueType
        {
            OffsetX,
            OffsetZ,
            FirstInvX,
            FirstInvY,
            SecondInvX,
            SecondInvY,
            SpaceXAfterFirstInv,
            SpaceYAfterFirstInv,
            SpaceXAfterSecondInv,
            SpaceYAfterSecondInv,
        }
        
        /// <summary>
        /// Zenject calls this with the dependencies. The LimitCheck subscriptions are tied to this
        /// component's lifetime through AddTo(this).
        /// </summary>
        [Inject]
        [UsedImplicitly]
        void Inject(PlacementManager placementMgr, RuleSetsContainer rules, RegionManager regionManager)
        {
            placementManager = placementMgr;
            this.rules = rules;

            //subscribe to every value change, its cleaner than doing it one by one
            SpacerXInputField.DecimalValue.Subscribe(value =>
            {
                if (!initDone)
                    return;

                // Each field has two subscriptions on the same stream. This one is registered
                // first, so on a change it stores the value in the manager before the realign
                // handler below runs.
                LimitCheck(ValueType.OffsetX, value);

            }).AddTo(this);
            SpacerZInputField.DecimalValue.Subscribe(value =>
            {
                if (!initDone)
                    return;

                LimitCheck(ValueType.OffsetZ, value);
                
            }).AddTo(this);
            // The realign handlers have no initDone check, so they react to every value the field
            // pushes. X-axis fields pass false and Z/Y fields pass true.
            SpacerXInputField.DecimalValue.Subscribe(_ =>
            {
                    placementMgr.AlignSelectedItemsOnAxis(false);
                    
            });
            SpacerZInputField.DecimalValue.Subscribe(_ =>
            {
                placementMgr.AlignSelectedItemsOnAxis(true);
            });
            
            // Integer fields hand an int to LimitCheck, which takes a float. LimitCheck casts the
            // value back to int before storing it.
            FirstIntervalX.IntegerValue.Subscribe(value =>
            {
                if (!initDone)
                    return;

                LimitCheck(ValueType.FirstInvX, value);

            }).AddTo(this);
            FirstIntervalY.IntegerValue.Subscribe(value =>
            {
                if (!initDone)
                    return;

                LimitCheck(ValueType.FirstInvY, value);

            }).AddTo(this);
            FirstIntervalX.IntegerValue.Subscribe(_ =>
            {
                placementMgr.AlignSelectedItemsOnAxis(false);
            });
            FirstIntervalY.IntegerValue.Subscribe(_ =>
            {
                placementMgr.AlignSelectedItemsOnAxis(true);
            });
            
            SecondIntervalX.IntegerValue.Subscribe(value =>
            {
                if (!initDone)
                    return;

                LimitCheck(ValueType.SecondInvX, value);

            }).AddTo(this);
            SecondIntervalY.IntegerValue.Subscribe(value =>
            {
                if (!initDone)
                    return;

                LimitCheck(ValueType.SecondInvY, value);

            }).AddTo(this);
            SecondIntervalX.IntegerValue.Subscribe(_ =>
            {
                placementMgr.AlignSelectedItemsOnAxis(false);
            });
            SecondIntervalY.IntegerValue.Subscribe(_ =>
            {
                placementMgr.AlignSelectedItemsOnAxis(true);
            });
            
            SpacerXAfterFirstInterval.DecimalValue.Subscribe(value =>
            {
                if (!initDone)
                    return;

                LimitCheck(ValueType.SpaceXAfterFirstInv, value);

            }).AddTo(this);
            SpacerYAfterFirstInterval.DecimalValue.Subscribe(value =>
            {
                if (!initDone)
                    return;

                LimitCheck(ValueType.SpaceYAfterFirstInv, value);

            }).AddTo(this);
            SpacerXAfterFirstInterval.DecimalValue.Subscribe(_ =>
            {
                placementMgr.AlignSelectedItemsOnAxis(false);
            });
            SpacerYAfterFirstInterval.DecimalValue.Subscribe(_ =>
            {
                placementMgr.AlignSelectedItemsOnAxis(true);
            });
            
            SpacerXAfterSecondInterval.DecimalValue.Subscribe(value =>
            {
                if (!initDone)
                    return;

                LimitCheck(ValueType.SpaceXAfterSecondInv, value);

            }).AddTo(this);
            SpacerYAfterSecondInterval.DecimalValue.Subscribe(value =>
            {
                if (!initDone)
                    return;

                LimitCheck(ValueType.SpaceYAfterSecondInv, value);

            }).AddTo(this);
            SpacerXAfterSecondInterval.DecimalValue.Subscribe(_ =>
            {
                placementMgr.AlignSelectedItemsOnAxis(false);
            });
            SpacerYAfterSecondInterval.DecimalValue.Subscribe(_ =>
            {
                placementMgr.AlignSelectedItemsOnAxis(true);
            });

            // Toggle handlers run for both on and off changes and forward the new state. Only
            // SwitchToToggleNone uses that state.
            NoRulesToggle.OnValueChangedAsObservable().Subscribe(value =>
            {
                if (!initDone)
                    return;

                SwitchToToggleNone(value);

            });
            RowsXRulesToggle.OnValueChangedAsObservable().Subscribe(value =>
            {
                if (!initDone)
                    return;

                SwitchToToggleRowsX(value);

            });
            RowsZRulesToggle.OnValueChangedAsObservable().Subscribe(value =>
            {
                if (!initDone)
                    return;

                // RowsZRulesToggle maps to the RowsY rule.
                SwitchToToggleRowsY(value);

            });
            GalaRulesToggle.OnValueChangedAsObservable().Subscribe(value =>
            {
                if (!initDone)
                    return;

                SwitchToToggleGala(value);

            });
            // This subscription is not gated by initDone. A region change at any time refreshes
            // the label and can reset the rule.
            regionManager.OnRegionInfoChange.Subscribe(UpdatedRegion);

            // Setting isOn here may raise the toggle's change event, but initDone is still false,
            // so the handler ignores it. lastActiveToggle is set directly instead, which makes a
            // later SwitchToToggleNone return early until another rule is chosen.
            NoRulesToggle.isOn = true;
            lastActiveToggle   = NoRulesToggle;


            // From here on every field and toggle handler acts on its events.
            initDone = true;
        }

        /// <summary>
        /// Assigning isOn raises the change event only if the None toggle was off. In that case
        /// SwitchToToggleNone(true) zeroes the manager and fields after the label is updated.
        /// </summary>
        private void UpdatedRegion(RegionInfo info)
        {
            ChangeRuleSetLabel(info);
            NoRulesToggle.isOn = true;
        }

        private void ChangeRuleSetLabel(RegionInfo info)
        {
            // A null region leaves the label and the warning tab as they were.
            if (info == null)
                return;

            // For a county named A in a country named B, the label reads "A in B".
            ruletSetDebuggerLabel.text = info.County.Name + " in " + info.Country.Name;

            if (!String.IsNullOrEmpty(info.WarningNotice))
            {
                RegionInfoWarningTab.SetActive(true);
                // Takes the first Text component under the tab, so the tab needs one beneath it
                // for the notice to show.
                RegionInfoWarningTab.GetComponentInChildren<Text>().text = info.WarningNotice;
            }
            else
            {
                RegionInfoWarningTab.SetActive(false);
            }
        }

        #region Toggles

        /// <summary>
        /// Clears all four toggles. Callers must run this before turning on the toggle they want,
        /// otherwise the chosen one would be cleared too.
        /// </summary>
        void SwitchOffToggles()
        {
            //this avoid triggering other toggle to update values
            
            NoRulesToggle.SetIsOnWithoutNotify(false);
            RowsXRulesToggle.SetIsOnWithoutNotify(false);
            RowsZRulesToggle.SetIsOnWithoutNotify(false);
            GalaRulesToggle.SetIsOnWithoutNotify(false);
        }

        /// <summary>
        /// Applies the None rule, and isOn decides whether the None toggle ends up on. ResetValues
        /// passes false, so a switch between rules can pass through None, zeroing values, without
        /// leaving None checked.
        /// </summary>
        void SwitchToToggleNone(bool isOn)
        {
            //to avoid an endless loop
            if (lastActiveToggle == NoRulesToggle || lastActiveToggle == null)
            {
                // This path covers None already active, or no rule yet. Values are not zeroed
                // again, so values typed while on None stay in the manager.
                NoRulesToggle.SetIsOnWithoutNotify(true);
                return;
            }

            SwitchOffToggles();

            placementManager.CurrentSeatRuleType = SeatRuleType.None;
            // Takes the default branches: the ten manager values and all ten fields go to 0, and
            // the None toggle is set on, then overridden by isOn in the next step.
            UpdateValues(SeatRuleType.None);
            
            NoRulesToggle.SetIsOnWithoutNotify(isOn);

            // Recorded even when isOn is false, so the rule switch that follows sees None as the
            // previous rule.
            lastActiveToggle = NoRulesToggle;
        }

        void SwitchToToggleRowsX(bool isOn)
        {
            // A repeat of the active rule keeps the toggle on and leaves the current values alone.
            if (lastActiveToggle == RowsXRulesToggle)
            {
                RowsXRulesToggle.SetIsOnWithoutNotify(true);
                return;
            }

            // Coming from Gala, this zeroes all ten manager values and fields before RulesX is
            // loaded. Coming from None, it only clears the toggles, since SwitchToToggleNone
            // returns early.
            ResetValues();

            // Also turns RowsXRulesToggle back on through UpdateUIValues, after ResetValues left
            // every toggle off.
            UpdateValues(SeatRuleType.RowsX);
            
            lastActiveToggle = RowsXRulesToggle;
        }

        /// <summary>
        /// Works like SwitchToToggleRowsX, but for RowsZRulesToggle and the RowsY rule.
        /// </summary>
        void SwitchToToggleRowsY(bool isOn)
        {
            if (lastActiveToggle == RowsZRulesToggle)
            {
                RowsZRulesToggle.SetIsOnWithoutNotify(true);
                return;
            }

            ResetValues();

            UpdateValues(SeatRuleType.RowsY);
            
            lastActiveToggle = RowsZRulesToggle;
        }

        /// <summary>
        /// Gala version. Its load also sets both second-interval values, which the row rules leave
        /// untouched.
        /// </summary>
        void SwitchToToggleGala(bool isOn)
        {
            if (lastActiveToggle == GalaRulesToggle)
            {
                GalaRulesToggle.SetIsOnWithoutNotify(true);
                return;
            }

            ResetValues();

            UpdateValues(SeatRuleType.Gala);
            
            lastActiveToggle = GalaRulesToggle;
        }

        /// <summary>
        /// With false, SwitchToToggleNone zeroes values only when a non-None rule was active.
        /// SwitchOffToggles then clears the None toggle that the early-return path forces on,
        /// leaving every toggle off for the caller to set.
        /// </summary>
        void ResetValues()
        {
            SwitchToToggleNone(false);
            
            SwitchOffToggles();
        }

        #endregion


        #region UIValues

        /// <summary>
        /// Updates the manager first, then the fields. UpdateUIValues also turns on the toggle
        /// matching newRule.
        /// </summary>
        void UpdateValues(SeatRuleType newRule)
        {
            PropagateChangesToPM(newRule);
            UpdateUIValues(newRule);
        }

        /// <summary>
        /// Copies a rule's values from placementManager.activeRuleSet into the manager's live
        /// placement properties, after recording the rule type.
        /// </summary>
        void PropagateChangesToPM(SeatRuleType NewRule)
        {
            placementManager.CurrentSeatRuleType = NewRule;

            switch (NewRule)
            {
                // Gala adds its own CorrectionOffset to every spacing value but not to the integer
                // intervals. For example, OffsetBetweenTablesX 0.3 with CorrectionOffset 0.1 gives
                // the manager 0.4, while UpdateUIValues shows 0.3.
                case SeatRuleType.Gala:
                    placementManager.OffsetBetweenTablesX     = placementManager.activeRuleSet.RulesGala.OffsetBetweenTablesX + placementManager.activeRuleSet.RulesGala.CorrectionOffset;
                    placementManager.OffsetBetweenTablesZ     = placementManager.activeRuleSet.RulesGala.OffsetBetweenTablesZ + placementManager.activeRuleSet.RulesGala.CorrectionOffset;
                    placementManager.FirstIntervalX           = placementManager.activeRuleSet.RulesGala.FirstIntervalX;
                    placementManager.FirstIntervalY           = placementManager.activeRuleSet.RulesGala.FirstIntervalY;
                    placementManager.SecondIntervalX          = placementManager.activeRuleSet.RulesGala.SecondIntervalX;
                    placementManager.SecondIntervalY          = placementManager.activeRuleSet.RulesGala.SecondIntervalY;
                    placementManager.SpaceXAfterFirstInterval = placementManager.activeRuleSet.RulesGala.SpaceXAfterFirstInterval  + placementManager.activeRuleSet.RulesGala.CorrectionOffset;
                    placementManager.SpaceYAfterFirstInterval = placementManager.activeRuleSet.RulesGala.SpaceYAfterFirstInterval  + placementManager.activeRuleSet.RulesGala.CorrectionOffset;
                    placementManager.SpaceXAfterSecondInterval = placementManager.activeRuleSet.RulesGala.SpaceXAfterSecondInterval  + placementManager.activeRuleSet.RulesGala.CorrectionOffset;
                    placementManager.SpaceYAfterSecondInterval = placementManager.activeRuleSet.RulesGala.SpaceYAfterSecondInterval + placementManager.activeRuleSet.RulesGala.CorrectionOffset;
                    break;
                // The row rules set only the first interval, its spacing and an override. The
                // second-interval properties keep whatever the manager already holds.
                case SeatRuleType.RowsX:
                    placementManager.OffsetBetweenTablesX     = placementManager.activeRuleSet.RulesX.OffsetBetweenItemsX;
                    placementManager.OffsetBetweenTablesZ     = placementManager.activeRuleSet.RulesX.OffsetBetweenItemsZ;
                    placementManager.FirstIntervalX           = placementManager.activeRuleSet.RulesX.FirstIntervalX;
                    placementManager.FirstIntervalY           = placementManager.activeRuleSet.RulesX.FirstIntervalY;
                    placementManager.SpaceXAfterFirstInterval = placementManager.activeRuleSet.RulesX.SpaceXAfterFirstInterval;
                    placementManager.SpaceYAfterFirstInterval = placementManager.activeRuleSet.RulesX.SpaceYAfterFirstInterval;
                    // The override is passed through unchanged. UpdateUIValues shows it in place
                    // of FirstIntervalX only when it is above 0.
                    placementManager.FirstIntervalXOverride = placementManager.activeRuleSet.RulesX.FirstIntervalXOverride;
                    break;
                case SeatRuleType.RowsY:
                    placementManager.OffsetBetweenTablesX     = placementManager.activeRuleSet.RulesY.OffsetBetweenItemsX;
                    placementManager.OffsetBetweenTablesZ     = placementManager.activeRuleSet.RulesY.OffsetBetweenItemsZ;
                    placementManager.FirstIntervalY           = placementManager.activeRuleSet.RulesY.FirstIntervalY;
                    placementManager.FirstIntervalX           = placementManager.activeRuleSet.RulesY.FirstIntervalX;
                    placementManager.SpaceYAfterFirstInterval = placementManager.activeRuleSet.RulesY.SpaceYAfterFirstInterval;
                    placementManager.SpaceXAfterFirstInterval = placementManager.activeRuleSet.RulesY.SpaceXAfterFirstInterval;
                    placementManager.FirstIntervalYOverride = placementManager.activeRuleSet.RulesY.FirstIntervalYOverride;
                    break;
                // None, and any rule type not listed, zero all ten values. The override properties
                // are left as they are.
                default:
                    placementManager.OffsetBetweenTablesX     = 0;
                    placementManager.OffsetBetweenTablesZ     = 0;
                    placementManager.FirstIntervalX           = 0;
                    placementManager.FirstIntervalY           = 0;
                    placementManager.SecondIntervalX          = 0;
                    placementManager.SecondIntervalY          = 0;
                    placementManager.SpaceXAfterFirstInterval = 0;
                    placementManager.SpaceYAfterFirstInterval = 0;
                    placementManager.SpaceXAfterSecondInterval = 0;
                    placementManager.SpaceYAfterSecondInterval = 0;
                    break;
            }
        }

        /// <summary>
        /// Mirrors PropagateChangesToPM for the fields, writing them with SetValueWithoutNotify. It
        /// shows the raw rule values, without Gala's CorrectionOffset, so the minimum check later
        /// compares raw values.
        /// </summary>
        void UpdateUIValues(SeatRuleType NewRule)
        {
            switch (NewRule)
            {
                case SeatRuleType.Gala:
                    GalaRulesToggle.SetIsOnWithoutNotify(true);
                    SpacerXInputField.SetValueWithoutNotify(placementManager.activeRuleSet.RulesGala.OffsetBetweenTablesX);
                    SpacerZInputField.SetValueWithoutNotify(placementManager.activeRuleSet.RulesGala.OffsetBetweenTablesZ);
                    FirstIntervalX.SetValueWithoutNotify(placementManager.activeRuleSet.RulesGala.FirstIntervalX);
                    FirstIntervalY.SetValueWithoutNotify(placementManager.activeRuleSet.RulesGala.FirstIntervalY);
                    SpacerXAfterFirstInterval.SetValueWithoutNotify(placementManager.activeRuleSet.RulesGala.SpaceXAfterFirstInterval);
                    SpacerYAfterFirstInterval.SetValueWithoutNotify(placementManager.activeRuleSet.RulesGala.SpaceYAfterFirstInterval);
                    SecondIntervalX.SetValueWithoutNotify(placementManager.activeRuleSet.RulesGala.SecondIntervalX);
                    SecondIntervalY.SetValueWithoutNotify(placementManager.activeRuleSet.RulesGala.SecondIntervalY);
                    SpacerXAfterSecondInterval.SetValueWithoutNotify(placementManager.activeRuleSet.RulesGala.SpaceXAfterSecondInterval);
                    SpacerYAfterSecondInterval.SetValueWithoutNotify(placementManager.activeRuleSet.RulesGala.SpaceYAfterSecondInterval);
                    break;
                case SeatRuleType.RowsX:
                    RowsXRulesToggle.SetIsOnWithoutNotify(true);
                    SpacerZInputField.SetValueWithoutNotify(placementManager.activeRuleSet.RulesX.OffsetBetweenItemsZ);
                    SpacerXInputField.SetValueWithoutNotify(placementManager.activeRuleSet.RulesX.OffsetBetweenItemsX);
                    FirstIntervalX.SetValueWithoutNotify(placementManager.activeRuleSet.RulesX.FirstIntervalX);
                    FirstIntervalY.SetValueWithoutNotify(placementManager.activeRuleSet.RulesX.FirstIntervalY);
                    SpacerXAfterFirstInterval.SetValueWithoutNotify(placementManager.activeRuleSet.RulesX.SpaceXAfterFirstInterval);
                    SpacerYAfterFirstInterval.SetValueWithoutNotify(placementManager.activeRuleSet.RulesX.SpaceYAfterFirstInterval);
                    // For example, with FirstIntervalX 3 and FirstIntervalXOverride 5, the field
                    // shows 5, while the manager holds 3 as FirstIntervalX and 5 as the override.
                    if (placementManager.activeRuleSet.RulesX.FirstIntervalXOverride > 0)
                    {
                        FirstIntervalX.SetValueWithoutNotify(placementManager.activeRuleSet.RulesX.FirstIntervalXOverride);
                    }
                    break;
                case SeatRuleType.RowsY:
                    RowsZRulesToggle.SetIsOnWithoutNotify(true);
                    SpacerZInputField.SetValueWithoutNotify(placementManager.activeRuleSet.RulesY.OffsetBetweenItemsZ);
                    SpacerXInputField.SetValueWithoutNotify(placementManager.activeRuleSet.RulesY.OffsetBetweenItemsX);
                    FirstIntervalY.SetValueWithoutNotify(placementManager.activeRuleSet.RulesY.FirstIntervalY);
                    FirstIntervalX.SetValueWithoutNotify(placementManager.activeRuleSet.RulesY.FirstIntervalX);
                    SpacerYAfterFirstInterval.SetValueWithoutNotify(placementManager.activeRuleSet.RulesY.SpaceYAfterFirstInterval);
                    SpacerXAfterFirstInterval.SetValueWithoutNotify(placementManager.activeRuleSet.RulesY.SpaceXAfterFirstInterval);
                    // Same rule as RowsX, applied to the Y interval.
                    if (placementManager.activeRuleSet.RulesY.FirstIntervalYOverride > 0)
                    {
                        FirstIntervalY.SetValueWithoutNotify(placementManager.activeRuleSet.RulesY.FirstIntervalYOverride);
                    }
                    break;
                // Also sets the None toggle on. When called from SwitchToToggleNone, that call
                // then sets the toggle to its own isOn.
                default:
                    NoRulesToggle.SetIsOnWithoutNotify(true);
                    SpacerXInputField.SetValueWithoutNotify(0);
                    SpacerZInputField.SetValueWithoutNotify(0);
                    FirstIntervalX.SetValueWithoutNotify(0);
                    FirstIntervalY.SetValueWithoutNotify(0);
                    SecondIntervalX.SetValueWithoutNotify(0);
                    SecondIntervalY.SetValueWithoutNotify(0);
                    SpacerXAfterFirstInterval.SetValueWithoutNotify(0);
                    SpacerYAfterFirstInterval.SetValueWithoutNotify(0);
                    SpacerXAfterSecondInterval.SetValueWithoutNotify(0);
                    SpacerYAfterSecondInterval.SetValueWithoutNotify(0);
                    break;
            }
        }

        /// <summary>
        /// Runs for every field edit after setup. value is the changed field's new value, but the
        /// minimum check reads all fields of the current rule, not just this one.
        /// </summary>
        void LimitCheck(ValueType type, float value)
        {
            // The handlers run only after initDone, and lastActiveToggle is set before that, so
            // this guard holds only if the field is cleared again.
            if (lastActiveToggle == null)
                return;

            // If any field of the current rule is below its minimum, the edit is not stored. The
            // toolbar drops to the None rule instead, which zeroes the manager and fields when
            // another rule was active.
            if (!IsAnySmallerThanMinimum())
            {
                switch (type)
                {
                    case ValueType.OffsetX:
                        // Offsets are raised to at least the manager's CorrectionOffset. For
                        // example, 0.05 with CorrectionOffset 0.1 stores 0.1, while the field
                        // keeps showing 0.05.
                        placementManager.OffsetBetweenTablesX = Mathf.Max(value, placementManager.CorrectionOffset);
                        break;
                    case ValueType.OffsetZ:
                        placementManager.OffsetBetweenTablesZ = Mathf.Max(value, placementManager.CorrectionOffset);
                        break;
                    case ValueType.FirstInvX:
                        // The cast truncates toward zero, and values from the integer fields are
                        // already whole numbers.
                        placementManager.FirstIntervalX = (int)value;
                        break;
                    case ValueType.FirstInvY:
                        placementManager.FirstIntervalY = (int)value;
                        break;
                    case ValueType.SecondInvX:
                        placementManager.SecondIntervalX = (int)value;
                        break;
                    case ValueType.SecondInvY:
                        placementManager.SecondIntervalY = (int)value;
                        break;
                    // Spacing after intervals is stored as entered, with neither clamping nor
                    // Gala's correction offset.
                    case ValueType.SpaceXAfterFirstInv:
                        placementManager.SpaceXAfterFirstInterval = value;
                        break;
                    case ValueType.SpaceYAfterFirstInv:
                        placementManager.SpaceYAfterFirstInterval = value;
                        break;
                    case ValueType.SpaceXAfterSecondInv:
                        placementManager.SpaceXAfterSecondInterval = value;
                        break;
                    case ValueType.SpaceYAfterSecondInv:
                        placementManager.SpaceYAfterSecondInterval = value;
                        break;
                }
            }
            else
            {
                // With true, the None toggle ends up on after the values are zeroed.
                SwitchToToggleNone(true);
            }
        }

        /// <summary>
        /// Compares the current field values against fixed per-rule limits. None, and any rule type
        /// not listed, always pass.
        /// </summary>
        bool IsAnySmallerThanMinimum()
        {
            if (placementManager.CurrentSeatRuleType == SeatRuleType.RowsX)
            {
                // RowsX limits only the X spacing: 0.4 fails and 0.45 passes.
                if (SpacerXInputField.DecimalValue.Value < .45f)
                {
                    return true;
                }
            }
            else if (placementManager.CurrentSeatRuleType == SeatRuleType.RowsY)
            {
                // RowsY limits only the Z spacing, with the same .45 threshold.
                if (SpacerZInputField.DecimalValue.Value < .45f)
                {
                    return true;
                }
            }
            else if (placementManager.CurrentSeatRuleType == SeatRuleType.Gala)
            {
                // Gala limits all ten fields and pins the interval counts. Changing FirstIntervalX
                // from 2 to 3 fails the check even though 3 is larger, and drops the toolbar to
                // None.
                if (SpacerXInputField.DecimalValue.Value < .3f
                    || SpacerZInputField.DecimalValue.Value < .3f
                    || FirstIntervalX.IntegerValue.Value != 2
                    || FirstIntervalY.IntegerValue.Value != 2
                    || SecondIntervalX.IntegerValue.Value != 4
                    || SecondIntervalY.IntegerValue.Value != 4
                    || SpacerXAfterFirstInterval.DecimalValue.Value < .6f
                    || SpacerYAfterFirstInterval.DecimalValue.Value < .6f
                    || SpacerXAfterSecondInterval.DecimalValue.Value < 1.2f
                    || SpacerYAfterSecondInterval.DecimalValue.Value < 1.2f
                )
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

    }
}
