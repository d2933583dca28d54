/*
 * Seats a chair-like item at a table and shows an optional seated person on it. After Initialize
 * finds the Placeable, Start subscribes to its parent changes and calls Attach when the new parent
 * carries a Table and Detach otherwise. Attach and Detach keep the table's Seats list, dirty flag,
 * seat layout and cutlery in step. The seated-person methods share one prefab instance; each of
 * its children is a pose, and child 0 stands for nobody.
 */
using Layers = Infrastructure.Layers;
using Infrastructure;
using Main.Galmeno.Application.Model.Behaviour;
using Model.Placement;
using Plugins.Spaghetti.GalreVik.Extensions;
using UniRx;
using UnityEngine;
using Zenject;

namespace Model.Behaviour
{
    [RequireComponent(typeof(Item))]
    [DisallowMultipleComponent]
    public class TableSeat : MonoBehaviour, IInitializable
    {
        /// <summary>
        /// Where the active person is placed; when null, the seat's own position is used.
        /// </summary>
        public Transform PersonPosition;

        /// <summary>
        /// Set by Attach or Initialize and cleared by Detach, so a null value means the seat
        /// belongs to no table.
        /// </summary>
        [HideInInspector] public Table Table;

        public bool CanPlacePerson = true;

        private Placeable placeable;

        private GameObject sittingPeoplePrefab;

        /// <summary>
        /// One instance of the injected prefab, parented to this seat, created on demand and
        /// destroyed by SwitchOffPersons.
        /// </summary>
        private GameObject sittingPeople;

        /// <summary>
        /// Set only in OnDestroy, so that Detach leaves the transform's parent alone while the seat
        /// is being destroyed.
        /// </summary>
        private bool upForDeletion;

        [Inject]
        private void Inject([Inject(Id = "SittingPeoplePrefabID")] GameObject sittingPeoplePrefab)
        {
            this.sittingPeoplePrefab = sittingPeoplePrefab;
        }

        private void Start()
        {
            // placeable is set in Initialize, so the subscriptions are only made if Initialize ran
            // before Start.
            if (placeable != null)
            {
                var tObservable = placeable.OnParentChanged
                    .Where(g => g != null)
                    .Select(g => g.GetComponent<Table>());
                
                tObservable
                    .Where(t => t != null)
                    .Subscribe(Attach)
                    .AddTo(this);

                // A null parent, or a parent without a Table, both end in Detach.
                placeable.OnParentChanged
                    .Where(g => g == null)
                    .Select(_ => Unit.Default)
                    .Merge(tObservable.Where(t => t == null)
                        .Select(_ => Unit.Default))
                    .Subscribe(_ => Detach())
                    .AddTo(this);
            }
            else
            {
                Debug.Log(gameObject.name + ".TableSeat has no placeable and therefore registration is skipped");
            }
        }

        /// <summary>
        /// With four children, Random.Range(1, 4) yields 1, 2 or 3, so child 0 is never chosen.
        /// </summary>
        public void SwitchOnRandomSittingPerson()
        {
            if (!sittingPeople)
            {
                sittingPeople = Instantiate(sittingPeoplePrefab);
                sittingPeople.transform.SetParent(transform);
            }

            // all off
            for (var i = 0; i < sittingPeople.transform.childCount; i++)
            {
                sittingPeople.transform.GetChild(i).gameObject.SetActive(false);
            }

            // random on (except none)
            var randomIndex = Random.Range(1, sittingPeople.transform.childCount);
            SetPersonOnIndex(randomIndex);
        }

        public void SwitchOffPersons()
        {
            if (sittingPeople)
            {
                Destroy(sittingPeople);
                sittingPeople = null;
            }
        }

        /// <summary>
        /// Returns the first active child from index 1 upward; 0 means nobody is seated or no
        /// instance exists.
        /// </summary>
        public int PersonOnIndex()
        {
            if (sittingPeople)
            {
                for (var i = 1; i < sittingPeople.transform.childCount; i++)
                {
                    if (sittingPeople.transform.GetChild(i).gameObject.activeSelf)
                    {
                        return i;
                    }
                }
            }

            return 0;
        }

        public void SetPersonOnIndex(int index)
        {
            if (!sittingPeople)
            {
                // Asking for nobody when no instance exists needs no instance at all.
                if (index == 0)
                    return;
                sittingPeople = Instantiate(sittingPeoplePrefab);
                sittingPeople.transform.SetParent(transform);
                for (var i = 0; i < sittingPeople.transform.childCount; i++)
                    sittingPeople.transform.GetChild(i).gameObject.SetActive(false);
            }

            // The other children are not switched off here, so callers that change person clear
            // them first, as SwitchOnRandomSittingPerson does.
            var currentPerson = sittingPeople.transform.GetChild(index);
            currentPerson.gameObject.SetActive(true);
            currentPerson.transform.position =
                PersonPosition == null ? transform.position : PersonPosition.transform.position;
            currentPerson.transform.rotation = transform.rotation;
        }

        public void Detach(bool rearrange = true)
        {
            if (transform == null || Table == null)
                return;

            // When the seat is being destroyed, unparenting is skipped.
            if (!upForDeletion)
                transform.parent = null;

            // The old table gets its layout and cutlery updated before the reference is dropped.
            Table.Seats.Remove(this);
            Table.SetDirty();
            if (rearrange)
                Table.TableSpawner.RearrangeSeats();

            Table.CutlerySpawner?.TryRespawn();
            Table = null;
        }

        public void Attach(Table t)
        {
            // A table that already holds MaxCount seats rejects the seat, and the seat stays on
            // its current table.
            if (t == null || gameObject == null || t.transform == null || t.Seats.Count >= t.TableSpawner.MaxCount())
                return;
            
            // Leaves any previous table first, so that table closes the gap and the seat is listed
            // on one table at most.
            Detach(true);
            transform.parent = t.transform;
            Table = t;
            Table.Seats.Add(this);
            Table.SetDirty();
            Table.CutlerySpawner?.TryRespawn();
        }

        /// <summary>
        /// Returns the nearer of the tables hit below and above the seat, or null; it does not call
        /// Attach itself.
        /// </summary>
        public Table TryAttachToTable()
        {
            var previousPosition = transform.position;
            // The seat is moved out of the way so the rays cannot hit its own colliders; the next
            // steps cast from the saved position and then restore it.
            transform.position = Placeable.OuterSpace;

            var origin = previousPosition + Vector3.up * 2F;
            var closestDown = RaycastDownForTable(origin);

            var closestUp = RaycastUpForTable(previousPosition);

            transform.position = previousPosition;

            return TryAttachToClosest(closestDown, closestUp);
        }
        
        [System.Diagnostics.Conditional("DEBUG_TABLESEAT")]
        private static void Log(string msg)
        {
        }

        private Table RaycastDownForTable(Vector3 origin)
        {
            if (!Physics.Raycast(origin, Vector3.down, out var hit, Mathf.Infinity, (int) Layers.Mask.Selectable))
                return null;

            var t = hit.transform.gameObject.GetComponentInParent<Table>();

            if (t == null)
                return null;

            return t;
        }

        private Table RaycastUpForTable(Vector3 origin)
        {
            if (!Physics.Raycast(origin, Vector3.up, out var hit, Mathf.Infinity, (int) Layers.Mask.Selectable))
                return null;

            var t = hit.transform.gameObject.GetComponentInParent<Table>();

            if (t == null)
                return null;

            return t;
        }

        /// <summary>
        /// Compares table pivots with the seat's position. For example, at distances 1.2 and 0.8
        /// the second table wins, and on a tie the second is returned.
        /// </summary>
        private Table TryAttachToClosest(Table first, Table second)
        {
            if (first != null)
            {
                if (second != null)
                {
                    if (Vector3.Distance(first.transform.position, transform.position)
                        < Vector3.Distance(second.transform.position, transform.position))
                    {
                        return first;
                    }

                    return second;
                }

                return first;
            }

            if (second == null)
                return null;

            return second;
        }

        // shows the seat as it stands: every part of it visible
        public void Fix()
        {
            foreach (var r in GetComponentsInChildren<Renderer>(true)) r.enabled = true;
        }

        public void Initialize()
        {
            // Only a seat that already has a parent when it is initialized looks up the hierarchy
            // for its table.
            placeable = GetComponent<Placeable>();
            if (transform.parent == null)
                return;

            Table = gameObject.GetComponentInParentHierarchy<Table>();
        }

        private void OnDestroy()
        {
            upForDeletion = true;
            Detach();
        }
    }
}
