/*
 * Lets an item be moved, rotated and checked for collisions while it is being placed in a Unity
 * scene. It caches the item's obstacle-layer colliders and their original layers, so placement can
 * switch those objects to Decorative and later restore them. Candidate positions are tested by
 * moving the item there, deactivating it, and querying physics with boxes, spheres and capsules
 * rebuilt from its own colliders. Downward raycasts are wrapped in Surface, which decides whether
 * a hit is placeable or stackable, and MoveTo snaps to the nearest valid surface and parents to
 * stackables. StoreTransform and RollbackTransform save and restore the transform, while two
 * observables report parent changes and finished placements.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Infrastructure.Layers;
using Plugins.Spaghetti.GalreVik.Util.Physics;
using Model.Behaviour;
using UnityEngine;
using UniRx;
using Zenject;
using Debug = UnityEngine.Debug;
using Stackable = Model.Behaviour.Stackable;

namespace Model.Placement {
    public class Placeable : MonoBehaviour, Infrastructure.IModel.IPlaceable, IInitializable {
        /// <summary>
        /// Emits the new parent GameObject, or null at the scene root, from RollbackTransform and
        /// from MoveTo when the parent changes.
        /// </summary>
        private readonly Subject<GameObject> parentSubject = new Subject<GameObject>();
        /// <summary>
        /// Only ever emits true, raised by EnableCollision and StoreTransform.
        /// </summary>
        private readonly Subject<bool> placingFinished = new Subject<bool>();

        public IObservable<GameObject> OnParentChanged => parentSubject.AsObservable();
        public IObservable<bool> OnFinishedPlacing => placingFinished.AsObservable();

        /// <summary>
        /// Combined bounds over the Obstacle-mask colliders, recomputed in UpdateCollider.
        /// </summary>
        [HideInInspector]
        public Bounds Bounds;

        /// <summary>
        /// Filled by UpdateCollider and then narrowed to colliders whose objects lie on an
        /// Obstacle-mask layer; the check methods read these arrays.
        /// </summary>
        public BoxCollider[] BoxColliders;
        public SphereCollider[] SphereColliders;
        public CapsuleCollider[] CapsuleColliders;
        public MeshCollider[] MeshColliders;
        /// <summary>
        /// Original layer of each GameObject carrying a cached collider, one entry per object even
        /// with several colliders, so EnableCollision can undo DisableCollision.
        /// </summary>
        private readonly Dictionary<GameObject, Layer> defaultLayer = new Dictionary<GameObject, Layer>();
        /// <summary>
        /// True when a Stackable component exists anywhere below; CanBeStacked returns its
        /// negation.
        /// </summary>
        private bool isStackable;

        /// <summary>
        /// Written only by StoreTransform; read by RollbackTransform and copied out by LastState.
        /// </summary>
        private State lastState;

        public State LastState => new State(lastState.Position, lastState.Rotation, lastState.Scale, lastState.Parent);

        #region Collider

        /// <summary>
        /// Unit axes chosen by CheckCapsule from CapsuleCollider.direction 0, 1 or 2.
        /// </summary>
        private static readonly Vector3 X = new Vector3(1, 0, 0);
        private static readonly Vector3 Y = new Vector3(0, 1, 0);
        private static readonly Vector3 Z = new Vector3(0, 0, 1);
        public static readonly Vector3 OuterSpace = new Vector3(1e20f, 1e20f, 1e20f);

        /// <summary>
        /// Must run before the collision and check methods, since it fills the collider arrays and
        /// the layer map they use.
        /// </summary>
        public void Initialize() {
            UpdateCollider();
            UpdateDefaultLayer();
        }

        public void UpdateCollider() {
            // GetComponentsInChildren without includeInactive skips inactive objects and includes
            // this object's own colliders.
            BoxColliders = GetComponentsInChildren<BoxCollider>();
            SphereColliders = GetComponentsInChildren<SphereCollider>();
            CapsuleColliders = GetComponentsInChildren<CapsuleCollider>();
            MeshColliders = GetComponentsInChildren<MeshCollider>();
            
            Bounds = EncapsulatingBoxCollider.GetEncapsulatingColliderBounds(gameObject, Mask.Obstacle);
            isStackable = GetComponentInChildren<Stackable>() != null;

            // Runs on the unfiltered arrays, so every collected collider is toggled, not only
            // obstacle-layer ones.
            FixUnity2018BrokenColliders();

            // Filtering reads each object's current layer, so calling this while DisableCollision
            // is in effect filters by Decorative rather than the original layer.
            BoxColliders = BoxColliders.Where(c => Mask.Obstacle.Contains(c.gameObject.layer)).ToArray();
            SphereColliders = SphereColliders.Where(c => Mask.Obstacle.Contains(c.gameObject.layer)).ToArray();
            CapsuleColliders = CapsuleColliders.Where(c => Mask.Obstacle.Contains(c.gameObject.layer)).ToArray();
            MeshColliders = MeshColliders.Where(c => Mask.Obstacle.Contains(c.gameObject.layer)).ToArray();
            
            // Rebuilt after filtering so the map covers exactly the objects whose colliders stay
            // cached.
            UpdateDefaultLayer();
        }

        /// <summary>
        /// Disables their enabled status and enables them again to circumvent their inactivated state after changing parents.
        /// Colliders seem to deactivate themselves when instantiated outside their own root object. This is not shown
        /// on every Unity version and seemingly only a problem on Unity2018.
        /// </summary>
        private void FixUnity2018BrokenColliders() {
            // Cast lets the four differently typed arrays be joined into one sequence.
            foreach (var coll in BoxColliders.Cast<Collider>().Concat(SphereColliders).Concat(CapsuleColliders).Concat(MeshColliders)) {
                coll.enabled = false;
                coll.enabled = true;
            }
        }
        
        private void UpdateDefaultLayer() {
            defaultLayer.Clear();
            foreach (var collider in BoxColliders) {
                defaultLayer[collider.gameObject] = (Layer) collider.gameObject.layer;
            }

            foreach (var collider in CapsuleColliders) {
                defaultLayer[collider.gameObject] = (Layer) collider.gameObject.layer;
            }

            foreach (var collider in SphereColliders) {
                defaultLayer[collider.gameObject] = (Layer) collider.gameObject.layer;
            }

            foreach (var collider in MeshColliders) {
                defaultLayer[collider.gameObject] = (Layer) collider.gameObject.layer;
            }
        }

        #endregion

        #region Collision

        public void DisableCollision() {
            // copy entries so we can modify during iteration
            foreach (var kv in defaultLayer.ToArray()) {
                // Unity's overloaded == is true for destroyed objects, so entries for children
                // destroyed since the last UpdateCollider are dropped instead of touched.
                if (kv.Key == null) {
                    defaultLayer.Remove(kv.Key);
                    continue;
                }
                
                // The original layer stays in defaultLayer for EnableCollision to restore.
                kv.Key.layer = (int) Layer.Decorative;
            }
        }

        public void EnableCollision() {
            foreach (var kv in defaultLayer) {
                var value = kv.Value;
                kv.Key.layer = (int) value;
            }

            placingFinished.OnNext(true);
        }

        /// <summary>
        /// Tests the current position against the Obstacle mask only, ignoring the surface below.
        /// </summary>
        public bool Collides() {
            return WouldCollideAt(transform.position, Mask.Obstacle);
        }

        public bool PositionIsValid() {
            return PositionIsValid(transform.position);
        }

        /// <summary>
        /// Surface.At only finds surfaces within about one unit below the point.
        /// </summary>
        public bool PositionIsValid(Vector3 position) {
            var surface = Surface.At(position);
            return PositionIsValid(surface);
        }

        /// <summary>
        /// Guaranteed to return true if the surface asserts for itself that it allows placement of this. This assumption is there because the only surfaces that would deny this are stackables onto which non-stackables are tried to be placed.
        /// </summary>
        public bool SurfaceAllowsPlacement() {
            return Surface.At(transform.position).AllowsPlacementOf(this);
        }

        /// <summary>
        /// The position tested is the surface's hit point, not the item's transform position.
        /// </summary>
        public bool PositionIsValid(Surface surface) {
            if (!surface.AllowsPlacementOf(this)) return false;

            bool wouldCollide;
            // The stackable stood on is hidden during the test so the colliders the item rests on
            // do not count as a collision.
            if (surface.IsStackable) {
                var hitObject = surface.Hit.transform.gameObject;
                hitObject.SetActive(false);
                wouldCollide = WouldCollideAt(surface.Hit.point);
                hitObject.SetActive(true);
            } else {
                // Soft-layer collision with environment possible for items which are explicitly defined as nonExportable
                wouldCollide = GetComponent<NonExportable>() == null
                    ? WouldCollideAt(surface.Hit.point)
                    : WouldCollideAt(surface.Hit.point, Mask.ObstacleAndInteriors);
            }
            return !wouldCollide;
        }

        /// <summary>
        /// colliders are currently on the obstacle layer, see CollisionObserver::DisableCollision()
        /// </summary>
        public bool WouldCollideAt(Vector3 point) {
            return WouldCollideAt(point, Mask.Obstacle);
        }

        /// <summary>
        /// The 0.01 lift keeps an item resting exactly on a surface from registering a hit with it.
        /// </summary>
        public bool WouldCollideAt(Vector3 point, Mask layer) {
            // Note: the scripts used to be activated+deactivated instead of colliders, but this seemed to cause performance issues.
            point += Vector3.up * 0.01f;
            // The old world position is restored at the end, so the check leaves the item where it
            // was.
            var oldPosition = transform.position;
            transform.position = point;
            // While inactive, the item's colliders stay out of the physics queries, yet their
            // transforms still give the world-space geometry used below.
            gameObject.SetActive(false);

            // Short-circuits, so spheres and capsules are tested only when no box overlaps.
            var result = CheckBoxes(layer) || CheckSpheres(point, layer) || CheckCapsules(layer);

            gameObject.SetActive(true);
            transform.position = oldPosition;
            return result;
        }

        public static class Debugger {
            [Conditional("DEBUG_PLACEABLE")]
            public static void DrawCube(Vector3 p, Quaternion r, Vector3 s, Color c, float time) {
            }

            [Conditional("DEBUG_PLACEABLE")]
            public static void DrawCube(bool when, Vector3 p, Quaternion r, Vector3 s, Color c, float time) {
            }

            [Conditional("DEBUG_PLACEABLE")]
            public static void DrawLine(Vector3 from, Vector3 to, Color c, float time) {
            }

            [Conditional("DEBUG_PLACEABLE")]
            public static void DrawLine(bool when, Vector3 from, Vector3 to, Color c, float time) {
            }

            [Conditional("DEBUG_PLACEABLE")]
            public static void DrawSphere(Vector3 p, float r, Color c, float time) {
            }

            [Conditional("DEBUG_PLACEABLE")]
            public static void DrawSphere(bool when, Vector3 p, float r, Color c, float time) {
                Plugins.Spaghetti.GalreVik.Debugger.Tools.DrawSphere(when, p, r, c, time);
            }

            [Conditional("DEBUG_PLACEABLE")]
            public static void DrawCapsule(Vector3 c1, Vector3 c2, float r, Color c, float time) {
            }

            [Conditional("DEBUG_PLACEABLE")]
            public static void DrawCapsule(bool when, Vector3 c1, Vector3 c2, float r, Color c, float time) {
            }

            [Conditional("DEBUG_PLACEABLE")]
            public static void ListBoxCollisions(bool when, Vector3 c, Vector3 e, Quaternion r, Mask layer) {
            }

            [Conditional("DEBUG_PLACEABLE")]
            public static void ListBoxCollisions(Vector3 c, Vector3 e, Quaternion r, Mask layer) {
                var collisions = Physics.OverlapBox(c, e, r, (int) layer);
                if (collisions == null) return;
                var won = collisions.Length > 0;
                foreach (var collider in collisions) {
                }
            }
        }

        /// <summary>
        /// False for a null or empty array; true as soon as one box overlaps the mask.
        /// </summary>
        private bool CheckBoxes(Mask layer) {
            return BoxColliders != null && BoxColliders.Any(c => CheckBox(c, layer));
        }

        private static bool CheckBox(BoxCollider c, Mask layer) {
            if (c == null) return false;

            // Physics.CheckBox takes world half extents, e.g. size (2, 1, 2) with lossyScale (0.5,
            // 1, 2) gives (0.5, 0.5, 2).
            var halfExtent = c.size / 2;
            halfExtent.x *= c.transform.lossyScale.x;
            halfExtent.y *= c.transform.lossyScale.y;
            halfExtent.z *= c.transform.lossyScale.z;

            // The collider center is local to its transform, so it is converted to world space.
            var center = c.transform.TransformPoint(c.center);
            var rotation = c.transform.rotation;

                return Physics.CheckBox(center, halfExtent, rotation, (int) layer);
            }

            /// <returns>takes position parameter to check inactive colliders</returns>
            private bool CheckSpheres(Vector3 position, Mask layer) {
                // Each sphere's world center comes from its own transform, which WouldCollideAt
                // has already moved to the test point.
                if (SphereColliders == null || SphereColliders.Length == 0) return false;
                var count = SphereColliders.Length;
                for (var i = 0; i < count; i++) {
                    var c = SphereColliders[i];

                    var center = c.transform.TransformPoint(c.center);
                    var scale = c.transform.lossyScale;
                    // Uses the largest absolute axis scale, e.g. radius 0.5 with lossyScale (1,
                    // -3, 2) gives 1.5.
                    var r = c.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
                
                    if (Physics.CheckSphere(center, r, (int) layer)) {
                        return true;
                    }
                }

                return false;
            }

            private bool CheckCapsules(Mask layer) {
                return CapsuleColliders != null && CapsuleColliders.Any(c => CheckCapsule(c, layer));
            }

            private static bool CheckCapsule(CapsuleCollider c, Mask layer) {
                var cdir = c.direction == 0 ? X : c.direction == 1 ? Y : Z;
                var center = c.center;
                var r = c.radius;
                // Distance from the center to each end-sphere center, e.g. height 2 and radius 0.5
                // give 0.5, so the ends sit at center plus or minus 0.5 along the axis.
                var halfExtent = c.height / 2 - r;
                var p1 = center - cdir * halfExtent; // top
                var p2 = center + cdir * halfExtent; // bottom

                // The end points are built in local space and then transformed, so position,
                // rotation and scale all apply to them.
                p1 = c.transform.TransformPoint(p1);
                p2 = c.transform.TransformPoint(p2);
                // The radius is scaled only by the lossy scale along the capsule's own axis.
                r *= c.direction == 0 ? c.transform.lossyScale.x :
                    c.direction == 1 ? c.transform.lossyScale.y : c.transform.lossyScale.z;

                return Physics.CheckCapsule(p1, p2, r, (int) layer);
            }

            #endregion

            #region Placing

            /// <summary>
            /// Turns by speed degrees per call about the item's own up axis through its position; a
            /// positive angle turns clockwise seen from above.
            /// </summary>
            public void Rotate(bool clockwise, float speed = 15) {
                var rot = clockwise ? speed : -speed;
                transform.RotateAround(transform.position, transform.up, rot);
            }

            /// <summary>
            /// Turning about a separate pivot moves the item's position around it as well.
            /// </summary>
            public void RotateAround(Vector3 pivot, bool clockwise, float speed = 15) {
                var rot = clockwise ? speed : -speed;
                transform.RotateAround(pivot, transform.up, rot);
            }

            #endregion

            #region Transform Management

            /// <summary>
            /// Saves world position and rotation but local scale, plus the parent, and then signals
            /// a finished placement.
            /// </summary>
            public void StoreTransform() {
                lastState.Position = transform.position;
                lastState.Rotation = transform.rotation;
                lastState.Scale = transform.localScale;
                lastState.Parent = transform.parent;
                placingFinished.OnNext(true);
            }

            public void RollbackTransform() {
                // The parent is restored first so the saved local scale applies under the same
                // parent it was recorded with.
                transform.parent = lastState.Parent;
                transform.position = lastState.Position;
                transform.rotation = lastState.Rotation;
                transform.localScale = lastState.Scale;

                // Announces the parent every time, even when it did not change.
                parentSubject.OnNext(transform.parent == null ? null : transform.parent.gameObject);
                // Covers every collider in the hierarchy, not only the cached obstacle ones.
                TurnOnOffCollider(transform.GetComponentsInChildren<Collider>());
            }

            /// <summary>
            /// The caller does not wait on this async void, so the colliders stay off for one frame
            /// after RollbackTransform returns and are turned on again after UniRx's NextFrame.
            /// </summary>
            private async void TurnOnOffCollider(Collider[] colls) {
                foreach (var coll in colls) {
                    coll.enabled = false;
                }

                await UniRx.Observable.NextFrame();
                foreach (var coll in colls) {
                    coll.enabled = true;
                }
            }


            /// <summary>
            /// Position and Rotation are world-space values; Scale is local.
            /// </summary>
            public struct State {
                public Transform Parent;
                public Vector3 Position;
                public Quaternion Rotation;
                public Vector3 Scale;

                public State(Vector3 position, Quaternion rotation, Vector3 scale, Transform parent) {
                    this.Position = position;
                    this.Rotation = rotation;
                    this.Scale = scale;
                    this.Parent = parent;
                }
            }


            #endregion

            #region Stackability

            /// <summary>
            /// True when the item has no Stackable component below it.
            /// </summary>
            public bool CanBeStacked => !isStackable;
            /// <summary>
            /// Reads the first Stackable found; AllowsPlacementOf reads it only when CanBeStacked
            /// is false, so one exists there.
            /// </summary>
            public bool IsCarpet => GetComponentInChildren<Stackable>().IsCarpet;

            #endregion

            #region Raycasting

            public void MoveTo(Vector3 position) {
                Placeable oldParentPlaceable = null;
                // Captured before anything moves, for the later parent-change check and the
                // refresh of the old stackable.
                var oldParent = transform.parent;
                if (transform.parent != null) {
                    oldParentPlaceable = transform.parent.GetComponent<Placeable>();
                }
                
                // Place item at the desired position.
                transform.position = position;

                // Turn off the Gizmo so it can't interfere with the raycasting.
                gameObject.SetActive(false);

                // Raycast downwards at the position from above and below.

                Surface groundHit = Surface.Raycast(position, Vector3.down, 100f);
                // The first ray reaches 100 below the point; this one starts 50 above, so surfaces
                // up to 50 above the point are found too.
                Surface surfaceHit = Surface.Raycast(position + Vector3.up * 50f, Vector3.down, 100f);
                
                transform.gameObject.SetActive(true);
                
                var validHits = new List<Surface>();
                // A candidate must exist, accept this item and leave no collision at its hit
                // point.
                if (CanBePlacedOn(groundHit)) {
                    validHits.Add(groundHit);
                }
                if (CanBePlacedOn(surfaceHit)) {
                    validHits.Add(surfaceHit);
                }
                
                

                // hit stays null when neither candidate is valid; the item then remains at the
                // requested position set above and keeps its parent.
                Surface hit = null;
                var minimum = float.MaxValue;
                // Picks the hit closest to the requested point, e.g. at y 1 with a table hit at
                // 0.8 and a shelf hit at 2, the table wins, 0.2 against 1.0.
                for (var i = 0; i < validHits.Count; i++) {
                    var potentialHit = validHits[i];
                    var distance = Vector3.Distance(potentialHit.Hit.point, position);
                    if (distance < minimum) {
                        minimum = distance;
                        hit = potentialHit;
                    }
                }

                // If a hit was detected, apply the position. If not, nothing happens.
                if (hit != null) {
                    // On a non-stackable hit the parent is cleared only when the old parent
                    // carries a Placeable; otherwise it is kept.
                    if (hit.IsStackable) {
                        // Also update the stackable on which currently was placed, since it is parent and gets moved around too
                        transform.parent = hit.Hit.transform;
                        // This refresh makes the parent's cached colliders and Bounds include this
                        // child's colliders.
                        var newParentPlaceable = transform.parent.GetComponent<Placeable>();
                        if (newParentPlaceable != null) {
                            newParentPlaceable.UpdateCollider();
                        }
                    } else if (oldParentPlaceable != null) {
                        // When moving away from stackable
                        transform.parent = null;
                    }

                    transform.position = hit.Hit.point;

                    // This drops the item's colliders from the old stackable's cache; it also runs
                    // when the parent is unchanged.
                    if (oldParentPlaceable != null) {
                        oldParentPlaceable.UpdateCollider();
                    }

                    // Old parent can never be the parent from the hit. We can only hit the stackable and MovedTo (this)
                    if (transform.parent != oldParent) {
                        // Emitted only when the parent actually changed.
                        parentSubject.OnNext(transform.parent == null ? null : transform.parent.gameObject);
                    }
                }
            }

            /// <summary>
            /// The surface object is hidden for the test so the colliders the item would rest on
            /// are not counted as a collision.
            /// </summary>
            private bool CanBePlacedOn(Surface s) {
                if (!s.Exists || !s.AllowsPlacementOf(this)) return false;
                
                s.Hit.transform.gameObject.SetActive(false);
                var collides = WouldCollideAt(s.Hit.point);
                s.Hit.transform.gameObject.SetActive(true);

                return !collides;
            }

            #endregion

            #region Logging

            [Conditional("DEBUG_PLACEABLE")]
            private static void Log(string msg) {
            }

            #endregion
        }

    /// <summary>
    /// Classifies one raycast result in the constructor; a missed ray leaves a default hit with no
    /// transform, so Exists is false.
    /// </summary>
    public class Surface {
        public readonly RaycastHit Hit;
        public readonly bool IsPlaceable;
        public readonly bool IsStackable;
        public readonly Stackable Stackable;
        public readonly Vector3 Normal;

        public Surface(RaycastHit hit) {
            this.Hit = hit;
            this.Normal = hit.normal;

            // For a miss, IsStackable also stays false and Stackable stays null.
            if (!Exists) {
                IsPlaceable = false;
                return;
            }

            var go = hit.transform.gameObject;

            var layer = (Layer) go.layer;
            // Searches the hit object and its parents, so a collider on a child of a stackable
            // still counts.
            Stackable = go.GetComponentInParent<Stackable>();

            // Stackable needs both the Stackable layer and a component; placeable needs the
            // Placeable layer or only a live Stackable component, through Unity's implicit bool.
            IsStackable = layer == Layer.Stackable && Stackable != null;
            IsPlaceable = layer == Layer.Placeable || Stackable;
        }

        public bool Exists => Hit.transform != null;

        public bool AllowsPlacementOf(Placeable p) {
            if (!Exists) return false;
            if (!IsPlaceable) return false;
            // Rejects a carpet Stackable onto a stackable surface; the && order reads IsCarpet
            // only when the item has a Stackable.
            if (IsStackable && !p.CanBeStacked && p.IsCarpet) return false;

            return true;
        }

        public static Surface Raycast(Vector3 origin, Vector3 direction, float distance = float.MaxValue) {
            return Raycast(origin, direction, Mask.Placeable, distance);
        }

        /// <returns>Result of raycast, which can be interpreted with <code>surface.Exists</code></returns>
        public static Surface Raycast(Vector3 origin, Vector3 direction, Mask layer,
            float distance = float.MaxValue) {
            // The bool result is ignored; on a miss hit keeps its default and the Surface reports
            // that it does not exist.
            Physics.Raycast(origin, direction, out var hit, distance, (int) layer);
            return new Surface(hit);
        }

        /// <returns>Result of raycast, which can be interpreted with <code>surface.Exists</code></returns>
        public static Surface At(Vector3 position) {
            // Starts 0.001 above the point and reaches 1 down, so only surfaces down to about
            // 0.999 below count; a floor 1.5 below is missed.
            Physics.Raycast(position + Vector3.up * 0.001f, Vector3.down, out var hit, 1f,
                (int) Mask.Placeable);
            return new Surface(hit);
        }

        public override string ToString() {
            // Hit.transform is read only when Exists is true.
            return "Surface " +
                   (Exists
                       ? "exists (" + Hit.transform.gameObject.name + "," + Hit.point.ToString() + ")"
                       : "does not exist") +
                   ", and is " + (IsPlaceable ? "" : "not") + " placeable and " + (IsStackable ? "stackable" : "not stackable");
        }

        [Conditional("DEBUG_SURFACE")]
        private static void Log(string msg) {
        }
    }
}
