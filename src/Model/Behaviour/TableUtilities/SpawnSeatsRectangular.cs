/*
 * Lays out a table's seats around a rectangle. With Side.All, CalculateXZBalance splits the seats
 * between the two pairs of opposite edges, and they are spaced evenly on a LengthX by LengthZ
 * rectangle centred on the table. With a single side, every seat is placed in a row along that
 * edge of the table's BoxCollider. Capacity comes from the per-side maxima. CheckSide tests
 * whether a row of seats fits one edge, and CheckRearrangement reports seats that overlap another
 * table without moving anything.
 */
using System;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Model.Behaviour.TableUtilities {
    public class SpawnSeatsRectangular : SpawnTableSeats {
        /// <summary>
        /// All spreads the seats over four edges; each other value puts every seat on that single
        /// edge.
        /// </summary>
        public enum Side { All, Top, Right, Bottom, Left }
        
        #region Inspector
        
        
        /// <summary>
        /// Counted per side, so the two edges along X hold up to 2 × MaxSeatsX together; negative
        /// values count as 0.
        /// </summary>
        [Tooltip("Set how many seats may be placed on the X axis (per side)")]
        public int MaxSeatsX = default;
        
        [Tooltip("Set how many seats may be placed on the Z axis (per side)")]
        public int MaxSeatsZ = default;
        
        /// <summary>
        /// Only the Side.All layout and the balance use LengthX and LengthZ; RearrangeSeats does
        /// nothing when either is negative or below 0.001.
        /// </summary>
        [Tooltip("Set the length of the rectangle along the X-Axis")]
        public float LengthX = default;
        
        [Tooltip("Set the length of the rectangle along the Z-Axis")]
        public float LengthZ = default;
        
        public Side side = default;
        
        #endregion

        #region Seat Balance

        /// <summary>
        /// Negative when the table holds more seats than MaxCount; e.g. MaxSeatsX 3 and MaxSeatsZ 1
        /// give MaxCount 8, so 5 seats leave 3 free.
        /// </summary>
        public override int FreeSlots() {
            return this.MaxCount() - this.Table.Seats.Count;
        }

        public override int MaxCount() {
            return 2 * Math.Max(MaxSeatsX, 0) + 2 * Math.Max(MaxSeatsZ, 0);
        }

        public bool CheckSide(Side side) {
            return CheckSide(side, Table.Seats.Count);
        }

        /// <summary>
        /// Fits seats by width only. The side's length is the collider's local size.x for Top and
        /// Bottom, or size.z for Right and Left, doubled, and each seat takes its collider size.x
        /// doubled. The width comes from the first attached seat, else from seatPrefab; with
        /// neither, the answer is true. Example: a table size.x of 1 gives 2 and a seat size.x of
        /// 0.25 gives 0.5 each, so 4 seats fit on Top and 5 do not.
        /// </summary>
        public bool CheckSide(Side side, int seatCount, TableSeat seatPrefab = null) {
            //validation bypass for mixed
            if (side == Side.All) return true;
            
            BoxCollider border = Table.GetComponent<BoxCollider>();
            float borderLength = (side == Side.Top || side == Side.Bottom ? border.size.x : border.size.z) * 2;
            TableSeat firstSeat = Table.Seats.FirstOrDefault();
            if (firstSeat == null) firstSeat = seatPrefab;
            if (firstSeat == null) return true;
            float seatLength = firstSeat.GetComponent<BoxCollider>().size.x * 2 * seatCount;

            if (seatLength > borderLength)
                return false;
        
            return true;
        }

        #endregion

        #region Inherited
        
        private void Start() {
        }

        /// <summary>
        /// Collects seats whose collider currently overlaps a collider on another Table; an empty
        /// list means every seat is clear.
        /// </summary>
        public System.Collections.Generic.List<TableSeat> CheckRearrangement() {
            System.Collections.Generic.List<TableSeat> collidingSeats = new System.Collections.Generic.List<TableSeat>();
            
            foreach (TableSeat seat in Table.Seats) {
                if (!CanBePlaced(seat.transform)) {
                    collidingSeats.Add(seat);
                }
            }

            return collidingSeats;
        }
        
        public override void RearrangeSeats() {
            if (LengthX < 0 || Math.Abs(LengthX) < 0.001f || LengthZ < 0 || Math.Abs(LengthZ) < 0.001f) return;

            BoxCollider border = Table.GetComponent<BoxCollider>();
            float length = border.size.x;
            float width = border.size.z;

            if (side == Side.All) {
                var top = new System.Collections.Generic.List<TableSeat>();
                var right = new System.Collections.Generic.List<TableSeat>();
                var bottom = new System.Collections.Generic.List<TableSeat>();
                var left = new System.Collections.Generic.List<TableSeat>();
                // Seats 0 to maxX-1 go to the right and left lists and the rest to top and bottom,
                // alternating by absolute index. With maxX 3 and maxZ 2, seats 0 and 2 go right, 1
                // goes left, 3 goes bottom and 4 goes top. maxX plus maxZ equals the seat count,
                // so every seat is placed.
                var (maxX, maxZ) = CalculateXZBalance();
                
                for (int i = 0; i < maxX; i++)
                    if (i % 2 == 0) right.Add(Table.Seats[i]);
                    else left.Add(Table.Seats[i]);

                for (int i = maxX; i < maxX + maxZ; i++)
                    if (i % 2 == 0) top.Add(Table.Seats[i]);
                    else bottom.Add(Table.Seats[i]);

                // Low corner of the rectangle centred on the table position; each point is then
                // re-expressed relative to that position through TransformPoint, so the layout
                // follows the table's rotation and scale.
                float offsetX = Table.transform.position.x - LengthX / 2;
                float offsetZ = Table.transform.position.z - LengthZ / 2;
                
                for (int i = 0; i < top.Count; i++) {
                    Component seat = top[i];
                    
                    // Seat i of n sits at (i+1)/(n+1) of the edge, so the corners stay free; for 3
                    // seats that is 0.25, 0.5 and 0.75.
                    float division = (i + 1) / (float)(top.Count+1);
                    // Top seats sit on the low-x edge, spread along LengthZ, and look at the
                    // matching point on the high-x edge, facing across the table.
                    Vector3 pos = new Vector3(offsetX, Table.transform.position.y, offsetZ + division * LengthZ);
                    Vector3 lookPos = new Vector3(offsetX + LengthX, Table.transform.position.y, offsetZ + division * LengthZ);
                    
                    pos = Table.transform.TransformPoint(pos - Table.transform.position);
                    lookPos = Table.transform.TransformPoint(lookPos - Table.transform.position);
                    
                    seat.transform.position = pos;
                    seat.transform.LookAt(lookPos);
                }
                for (int i = 0; i < right.Count; i++) {
                    Component seat = right[i];
                    
                    float division = (i + 1) / (float)(right.Count+1);
                    // Right seats sit on the high-z edge, spread along LengthX, facing the low-z
                    // edge.
                    Vector3 pos = new Vector3(offsetX + division * LengthX, Table.transform.position.y, offsetZ + LengthZ);
                    Vector3 lookPos = new Vector3(offsetX + division * LengthX, Table.transform.position.y, offsetZ);
                    
                    pos = Table.transform.TransformPoint(pos - Table.transform.position);
                    lookPos = Table.transform.TransformPoint(lookPos - Table.transform.position);
                    
                    seat.transform.position = pos;
                    seat.transform.LookAt(lookPos);
                }
                for (int i = 0; i < bottom.Count; i++) {
                    Component seat = bottom[i];
                    
                    float division = (i + 1) / (float)(bottom.Count+1);
                    // Bottom seats sit on the high-x edge facing the low-x edge.
                    Vector3 pos = new Vector3(offsetX + LengthX, Table.transform.position.y, offsetZ + division * LengthZ);
                    Vector3 lookPos = new Vector3(offsetX, Table.transform.position.y, offsetZ + division * LengthZ);
                    
                    pos = Table.transform.TransformPoint(pos - Table.transform.position);
                    lookPos = Table.transform.TransformPoint(lookPos - Table.transform.position);
                    
                    seat.transform.position = pos;
                    seat.transform.LookAt(lookPos);
                }
                for (int i = 0; i < left.Count; i++) {
                    Component seat = left[i];
                    
                    float division = (i + 1) / (float)(left.Count+1);
                    // Left seats sit on the low-z edge facing the high-z edge.
                    Vector3 pos = new Vector3(offsetX + division * LengthX, Table.transform.position.y, offsetZ);
                    Vector3 lookPos = new Vector3(offsetX + division * LengthX, Table.transform.position.y, offsetZ + LengthZ);
                    
                    pos = Table.transform.TransformPoint(pos - Table.transform.position);
                    lookPos = Table.transform.TransformPoint(lookPos - Table.transform.position);
                    
                    seat.transform.position = pos;
                    seat.transform.LookAt(lookPos);
                }
            }
            else if (side == Side.Top) {
                // Single-side starts are table-local corners around the pivot. Top runs from
                // (-x/2, 0, +z/2) along +x facing -z, and Right from (+x/2, 0, +z/2) along -z
                // facing -x. Bottom runs from (-x/2, 0, -z/2) along +x facing +z, and Left from
                // that same corner along +z facing +x.
                Vector3 startPos = new Vector3(length / 2, 0, -width / 2) * -1; //topRight
                PlaceSeatsOnSide(length, startPos, Vector3.right, Vector3.back);
            }
            else if (side == Side.Right) {
                Vector3 startPos = new Vector3(length / 2, 0, width / 2); //bottomRight
                PlaceSeatsOnSide(width, startPos, Vector3.back, Vector3.left);
            }
            else if (side == Side.Bottom) {
                Vector3 startPos = new Vector3(length / 2, 0, width / 2) * -1; //bottomLeft
                PlaceSeatsOnSide(length, startPos, Vector3.right, Vector3.forward);
            }
            else if (side == Side.Left) {
                Vector3 startPos = new Vector3(length / 2, 0, width / 2) * -1; //topLeft
                PlaceSeatsOnSide(width, startPos, Vector3.forward, Vector3.right);
            }
        }

        /// <summary>
        /// startPos is a table-local point and the directions are table-local axes; after
        /// conversion to world space, the row spans length units from startPos along
        /// placeDirection.
        /// </summary>
        private void PlaceSeatsOnSide(float length, Vector3 startPos, Vector3 placeDirection, Vector3 lookDirection) {
            startPos = Table.transform.TransformPoint(startPos);
            placeDirection = Table.transform.TransformDirection(placeDirection);
            lookDirection = Table.transform.TransformDirection(lookDirection);

            Vector3 endPos = startPos + placeDirection * length;
            
            for (int i = 0; i < Table.Seats.Count; i++) {
                var seat = Table.Seats[i];
                var box = seat.GetComponent<BoxCollider>();
                var edge = box.bounds.size / 2;

                // Seat i of n is centred in its own n-th of the edge; for 4 seats that is 0.125,
                // 0.375, 0.625 and 0.875.
                var division = (i + 0.5f) / Table.Seats.Count;
                var pos = Vector3.Lerp(startPos, endPos, division);
            
                seat.transform.position = pos;
                seat.transform.forward = lookDirection;
                // forward points into the table, so moving back by half the collider's world
                // bounds on z, read before the seat moved, pushes the seat outward off the edge
                // line.
                seat.transform.Translate(0, 0, -edge.z, Space.Self);
            }
        }

        private bool CanBePlaced(Transform placeable) {
            BoxCollider placeableCollider = placeable.GetComponent<BoxCollider>();
            // The box is the seat collider's world axis-aligned bounds, with no rotation.
            Collider[] colliders = Physics.OverlapBox(placeableCollider.bounds.center, placeableCollider.bounds.size / 2);

            foreach (Collider c in colliders) {
                // Only a Table component on the hit collider's own GameObject counts; colliders of
                // this table and of non-table objects are ignored.
                Table table = c.gameObject.GetComponent<Table>();
                if (table != Table && table != null) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Splits the seat count into seats for the edges spread along X (first value) and along Z
        /// (second). Each pair is limited to 2 × its per-side maximum, and negative maxima are
        /// written back as 0. Example: LengthX 2, LengthZ 1, 6 seats, MaxSeatsX 3, MaxSeatsZ 2 give
        /// availableZ 4 and y = min(ceil(4/6 × 6), 4) = 4, so x = 2 and the result is (2, 4).
        /// RearrangeSeats calls it only with positive lengths.
        /// </summary>
        private Tuple<int, int> CalculateXZBalance() {
            int seats = Table.Seats.Count;
            if (MaxSeatsX < 0) MaxSeatsX = 0;
            if (MaxSeatsZ < 0) MaxSeatsZ = 0;
            int availableX = 2 * MaxSeatsX;
            int availableZ = 2 * MaxSeatsZ;
            
            /*
             * x = seats count on x axis, y = seats count on z axis, l = length x of rect, w = length z (width) of rect, m = max avail.
             * total amount of parkings as sum of half sides
             * seats = x + y
             * division in amount of parkings along each axis
             * l/(l+w+l+w) = x/seats <=> (l*seats/(2*(l+w))) 
             */

            int x;
            int y;
            
            if (LengthX >= LengthZ) {
                //value is the amount of parkings along the x axis ceiled, min with available seats on axis
                y = Mathf.Min(Mathf.CeilToInt((LengthX + LengthX) / (LengthX + LengthZ + LengthX + LengthZ) * seats), availableZ);
                
                //reduce by amount of max parkins on the other axis
                x = seats - y;

                if (y > availableZ) {
                    x += y - availableZ;
                    y = availableZ;
                }

                // Each correction moves overflow to the other axis, so x + y always stays equal to
                // seats.
                if (x > availableX) {
                    y += x - availableX;
                    x = availableX;
                }

                return Tuple.Create(x, y);
            }
            //length z is greater, invert values and axes accordingly
            x = Mathf.Min(Mathf.CeilToInt((LengthZ + LengthZ) / (LengthX + LengthZ + LengthX + LengthZ) * seats), availableX);
            y = seats - x;

            if (x > availableX) {
                y += x - availableX;
                x = availableX;
            }

            if (y > availableZ) {
                x += y - availableZ;
                y = availableZ;
            }

            return Tuple.Create(x, y);
        }

        [System.Diagnostics.Conditional("DEBUG_SPAWNSEATSRECTANGULAR")]
        static void Log(string msg) { }

        #endregion
    }
}
