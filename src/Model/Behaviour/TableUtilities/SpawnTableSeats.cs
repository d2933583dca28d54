/*
 * Base for components that add and remove seats on the Table of the same object; subclasses supply
 * the layout and capacity rules. Initialize must run before SpawnSeats or RemoveSeats, since it
 * caches the Table. Seats are created one at a time from the prefab's Item ID, attached to the
 * table and optionally given cutlery. The table's placement collider is refreshed at the end.
 */
using Cysharp.Threading.Tasks;
using JetBrains.Annotations;
using Controller.Items;
using Main.Galmeno.Application.Model.Behaviour;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace Model.Behaviour.TableUtilities {
    [RequireComponent(typeof(Table))]
    public abstract class SpawnTableSeats : MonoBehaviour, IInitializable {

        [HideInInspector] public Table Table;

        Manager.LifecycleManager lifecycleManager;
        ItemController itemController;

        [HideInInspector] public float Offset = 0f;
        
        public abstract void RearrangeSeats();
        
        public abstract int FreeSlots();

        public abstract int MaxCount();
        
        [HideInInspector]
        public float Distribution = 1f;
        
        [Inject]
        [UsedImplicitly]
        void Inject(Manager.LifecycleManager lifecycleMgr, ItemController itemCtrl) {
            lifecycleManager = lifecycleMgr;
            itemController = itemCtrl;
        }

        /// <summary>
        /// Calls that pass only a prefab and optionally a count bind to this overload rather than
        /// the longer one, so they create seats through LifecycleManager without cutlery.
        /// </summary>
        public UniTask SpawnSeats(TableSeat prefab, int count = 1) => SpawnSeats(prefab, count, false, false);
        
        public async UniTask SpawnSeats(TableSeat prefab, int count = 1, bool visualItemOnly = false, bool spawnCutlery = false) {
            
            while (count-- > 0) {
                TableSeat instance = null;

                // Each pass needs an Item somewhere under the prefab; without one, instance stays
                // null and the call ends without spawning. The visualItemOnly path goes through
                // ItemController, the other through LifecycleManager.
                if (visualItemOnly && prefab.GetComponentInChildren<Item>() != null) {
                    var item = await itemController.Instantiate(prefab.GetComponentInChildren<Item>().ID);
                    if (item == null)
                        return;
                    instance = item.GetGameObject().GetComponentInChildren<TableSeat>();
                }  
                else if (prefab.GetComponentInChildren<Item>() != null) {
                    instance = (await lifecycleManager.Create(prefab.GetComponentInChildren<Item>().ID)).GetComponentInChildren<TableSeat>();
                }

                // Any early return also skips the collider update at the end, while seats added in
                // earlier passes stay attached.
                if (instance == null)
                    return;

                if (Table == null)
                    return;

                instance.Attach(Table);

                if (Table == null)
                    return;
                
                //attach cutlery
                var cutlery = Table.GetComponent<SpawnCutlery>();
                if (cutlery) {
                    // Cutlery is spawned once per seat, and only when requested and the table has
                    // a SpawnCutlery component.
                    if (spawnCutlery)
                        await cutlery.Spawn();
                }
            }
            
            if (Table != null && Table.Placeable != null)
                Table.Placeable.UpdateCollider();
        }

        public void RemoveSeats(int count = 1) {
            // Despawn is asked for the full count before the number of existing seats is known.
            var cutlery = Table.GetComponent<SpawnCutlery>();
            if (cutlery != null) {
                cutlery.Despawn(count);
            }

            while (count-- > 0) {
                if (Table.Seats.Count == 0) return;
                
                // Seats are taken from the end of the list, so the most recently attached goes
                // first; the loop stops once the list is empty.
                var seat = Table.Seats[Table.Seats.Count - 1];
                
                seat.Detach(true);
                lifecycleManager.Destroy(seat.gameObject);
            }
            
            Table.Placeable.UpdateCollider();
        }

        public virtual void Initialize() {
            Table = GetComponent<Table>();
        }

        [System.Diagnostics.Conditional("DEBUG_SPAWNTABLESEATS")]
        static void Log(string msg) { }
    }
}
