/*
 * Places a table's seats on an ellipse in the table's local frame and turns each one toward a
 * point on the ellipse's longer axis. The table's rotation is zeroed while seats are placed, then
 * restored, and the parented seats turn with it.
 */
using UnityEngine;

namespace Model.Behaviour.TableUtilities
{
    public class SpawnSeatsElliptical : SpawnTableSeats
    {
        [Tooltip("Define the radius along the x axis. The default is 1F")]
        public float RadiusA = 1F;

        [Tooltip("Define the radius along the z axis. The default is 1F")]
        public float RadiusB = 2F;

        [TooltipAttribute("Set how many seats this table is allowed to take")]
        public int MaxSeats;

        /// <summary>
        /// Returns the amount of seats that can still be added to the table
        /// </summary>
        public override int FreeSlots()
        {
            return MaxSeats - Table.Seats.Count;
        }

        public override int MaxCount()
        {
            return MaxSeats;
        }

        private void Start()
        {
        }

        /// <summary>
        /// With RadiusB larger, a seat at sin 1 looks at table + forward × 0.6, while seats at sin
        /// 0 look at the pivot itself.
        /// </summary>
        private Vector3 CalculateLookAtPosition(float cos, float sin)
        {
            if (RadiusA > RadiusB)
            {
                return Table.transform.position + (Vector3.right * cos) * (0.6f);
            }
            else
            {
                return Table.transform.position + (Vector3.forward * sin) * (0.6f);
            }
        }

        public override void RearrangeSeats()
        {
            var currentRotation = Table.transform.rotation;
            // localPosition relies on seats being children of the table, and LookAt takes a world
            // point, so both are computed in an unrotated frame.
            Table.transform.rotation = Quaternion.identity;

            for (var i = 0; i < Table.Seats.Count; i++)
            {
                var seat = Table.Seats[i];

                // With RadiusA 1, RadiusB 2 and 4 seats (Distribution 1, Offset 0), seats land at
                // (1,0,0), (0,0,2), (-1,0,0) and (0,0,-2).
                var angle = Mathf.PI * 2f / Table.Seats.Count * i * Distribution + Offset;
                var cos = Mathf.Cos(angle);
                var sin = Mathf.Sin(angle);
                var x = RadiusA * cos;
                var z = RadiusB * sin;
                var newPos = new Vector3(x, 0, z);
                seat.transform.localPosition = newPos;

                var lookAtPosition = CalculateLookAtPosition(cos, sin);
                seat.transform.LookAt(lookAtPosition);
            }

            // revert rotation
            Table.transform.rotation = currentRotation;
        }

        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
