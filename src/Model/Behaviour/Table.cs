using System.Collections.Generic;
using Main.Galmeno.Application.Model.Behaviour;
using Model.Behaviour.TableUtilities;
using Model.Placement;
using UnityEngine;

namespace Model.Behaviour
{
    /// <summary>
    /// A table: holds its attached seats and cutlery; the seat spawner arranges the seats, the cutlery spawner sets
    /// one cutlery per seat while HasCutlery is on. A change marks it dirty; the icon follows in the next LateUpdate.
    /// </summary>
    [RequireComponent(typeof(Item))]
    [DisallowMultipleComponent]
    public class Table : MonoBehaviour
    {
        [Tooltip("The table top, the pivot of the table's preview (the table itself when empty)")]
        public Transform TableTop;

        [HideInInspector] public List<TableSeat> Seats = new List<TableSeat>();

        [HideInInspector] public List<Cutlery> Cutlery = new List<Cutlery>();

        [HideInInspector] public SpawnCutlery CutlerySpawner;

        public bool HasCutlery;

        private bool dirty;

        public Placeable Placeable => GetComponent<Placeable>();

        public SpawnTableSeats TableSpawner => GetComponent<SpawnTableSeats>();

        public Transform GetTableTopTransform() => TableTop != null ? TableTop : transform;

        public void SetDirty()
        {
            dirty = true;
        }

        private void LateUpdate()
        {
            if (!dirty)
                return;
            dirty = false;
            Seats.RemoveAll(s => s == null);
            Cutlery.RemoveAll(c => c == null);
            UpdateIcon();
        }

        /// <summary>
        /// Draws the attached seats and cutlery into the table's top-down icon, as the table's own parts are.
        /// </summary>
        public void UpdateIcon()
        {
            var item = GetComponent<Item>();
            if (item == null)
                return;
            foreach (var seat in Seats)
                if (seat != null)
                    item.UpdateLayersForIconUse(seat.gameObject);
            foreach (var cutlery in Cutlery)
                if (cutlery != null)
                    item.UpdateLayersForIconUse(cutlery.gameObject);
        }
    }
}
