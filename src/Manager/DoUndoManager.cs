/*
 * Keeps a bounded history of scene snapshots for undo and redo. Push captures a new snapshot
 * through the preset-creation system. Undo and Redo move a cursor over that list and return the
 * snapshot at the new position. Tick imports the returned snapshot when the matching hotkey is
 * released. A scene-unload signal clears the whole history.
 */
using System;
using ImgSpc;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using ModestTree;
using Systems.Persistence.MessagePacks;
using Plugins.GalreVik.Scenes.Signals;
using Plugins.Spaghetti.GalreVik.Util.Attributes;
using Plugins.Spaghetti.GalreVik.Util.SmartKeys;
using UnityEngine;
using Infrastructure.ReactiveBindings;
using JetBrains.Annotations;
using Main.Galmeno.Application.Model.Behaviour;
using Zenject;

namespace Manager
{
    [HotkeyListener]
    public class DoUndoManager : Reactor, ITickable
    {
        /// <summary>
        /// Snapshots in chronological order; the entry at index current is the state currently
        /// shown.
        /// </summary>
        private readonly LinkedList<Preset> states = new LinkedList<Preset>();
        /// <summary>
        /// Cursor into states; -1 means the history is empty, and after a Push it points at the
        /// newest entry.
        /// </summary>
        private int current = -1;
        /// <summary>
        /// Cap on stored snapshots; once it is reached, Push drops the oldest snapshot before
        /// adding a new one.
        /// </summary>
        private const int MaxStates = 100;
        private PresetImporter presetImporter;
        private Systems.Persistence.Presets.CreatePresetSystem createPresetSystem;

        public bool IsEmpty()
        {
            return states.IsEmpty();
        }

        [Inject]
        private void Inject(SignalBus signalBus, Systems.Persistence.Presets.CreatePresetSystem createPresetSys,
            PresetImporter presetImporter)
        {
            createPresetSystem = createPresetSys;
            this.presetImporter = presetImporter;

            Bind(signalBus);
        }

        private void Bind(SignalBus signalBus)
        {
            // Clears the history on every scene unload, so snapshots taken in one scene are not
            // kept across a scene change.
            Bind(signalBus.GetStream<UnloadSceneSignal>())
                .Call(Clear);
        }

        public void Clear()
        {
            states.Clear();
            current = -1;
        }

        [HotkeyListener]
        public void Tick()
        {
            // Undo and Redo are checked independently, so if both keys are released in the same
            // frame, both imports run, undo first.
            if (SmartKeys.GetUp.Undo)
            {
                var preset = Undo();
                if (preset != null)
                {
                    presetImporter.Import(preset);
                }
            }

            if (SmartKeys.GetUp.Redo)
            {
                var preset = Redo();
                if (preset != null)
                {
                    presetImporter.Import(preset);
                }
            }
        }

        private Preset PopLast()
        {
            var value = states.Last.Value;
            if (current >= states.Count)
            {
                current--;
            }
            states.RemoveLast();
            return value;
        }

        private Preset PopFirst()
        {
            var value = states.First.Value;
            // Moves the cursor down one, so it still points at the same snapshot after the head is
            // removed.
            if (current >= 0)
            {
                current--;
            }
            states.RemoveFirst();
            return value;
        }

        public void Push()
        {
            if (states.Count >= MaxStates)
            {
                PopFirst();
            }
            // Drops every snapshot after the cursor, the redo branch; e.g. with 5 states and
            // current 2, entries 3 and 4 are removed before the new one is appended.
            while (current < states.Count - 1)
            {
                states.RemoveLast();
            }

            var newScene = createPresetSystem.Create("Vorlage");

            states.AddLast(newScene);

            // The cursor moves onto the snapshot just appended.
            current++;
        }

        [CanBeNull]
        public Preset Undo()
        {
            // Index 0 is the floor; e.g. with A,B,C and current 2, Undo sets current to 1 and
            // returns B, then A, then null.
            if (current <= 0 || states.Count == 0)
                return null;

            current--;

            // ElementAt walks the linked list from the head, so each step costs time linear in the
            // history length, which is at most 100.
            return states.ElementAt(current);
        }

        [CanBeNull]
        public Preset Redo()
        {
            // Returns null when the cursor is already on the newest snapshot, which is always the
            // case right after Push.
            if (current >= states.Count - 1)
                return null;

            current++;

            return states.ElementAt(current);
        }

        [Conditional("DEBUG_DOUNDOMANAGER")]
        private static void Log(string msg)
        {
        }
    }
}
