/*
 * Spreads a table's seats on a circle around the table, counts capacity from MaxSeats, and turns
 * each seat to face the table's pivot.
 */
using UnityEngine;

namespace Model.Behaviour.TableUtilities
{
    public class SpawnSeatsCircular : SpawnTableSeats
    {
        [Tooltip("The radius of the circle to position each seat at.")]
        public float Radius = 1F;

        [TooltipAttribute("Set how many seats this table is allowed to take")]
        public int MaxSeats;

        /// <summary>
        /// Returns the amount of seats that can still be added to the table
        /// </summary>
        public override int FreeSlots()
        {
            // Turns negative if the table lists more seats than MaxSeats.
            return MaxSeats - Table.Seats.Count;
        }

        public override int MaxCount()
        {
            return MaxSeats;
        }

        private void Start()
        {
        }


        private Vector3 Position(int index)
        {
            // Distribution and Offset are inherited. For example, with 4 seats, Distribution 1 and
            // Offset 0, seat 1 gets angle π/2 and local point (0, 0, Radius).
            var angle = Mathf.PI * 2 / Table.Seats.Count * index * Distribution + Offset;
            var sinx = Mathf.Cos(angle) * Radius;
            var cosy = Mathf.Sin(angle) * Radius;

            return new Vector3(sinx, 0, cosy);
        }


        public override void RearrangeSeats()
        {
            for (var i = 0; i < Table.Seats.Count; i++)
            {
                var seat = Table.Seats[i];
                // The point is local to the table, so the table's rotation and scale shape the
                // circle.
                seat.transform.position = Table.transform.TransformPoint(Position(i));
                seat.transform.LookAt(Table.transform);
            }
        }
        
        [System.Diagnostics.Conditional("DEBUG_SPAWNSEATSCIRCULAR")]
        private static void Log(string msg)
        {
        }
    }
}
