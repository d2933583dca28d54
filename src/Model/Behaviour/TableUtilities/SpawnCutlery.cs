/*
 * Places cutlery in front of each seat of a table. Initialize registers this component with its
 * Table, and TableSeat calls TryRespawn whenever seats change. TryRespawn clears the existing
 * pieces and, if the table wants cutlery, starts one Spawn per seat without waiting for them. Each
 * finished Spawn attaches its piece and re-runs RearrangeCutlery, so positions follow seat
 * indices.
 */
using System;
using Cysharp.Threading.Tasks;
using Manager;
using Infrastructure.IModel;
using Controller.Items;
using JetBrains.Annotations;
using Main.Galmeno.Application.Model.Behaviour;
using UnityEngine;
using Zenject;

namespace Model.Behaviour.TableUtilities
{
    [RequireComponent(typeof(Table))]
    public class SpawnCutlery : MonoBehaviour, IInitializable
    {
        [HideInInspector] public Table Table;

        public Item CutleryPrefab;

        private LifecycleManager lifecycleManager;

        private InstanceManager instanceManager;

        private ItemController itemController;

        [UsedImplicitly]
        [Inject]
        private void Inject(LifecycleManager lifecycleMgr, ItemController itemController, InstanceManager instanceMgr)
        {
            lifecycleManager = lifecycleMgr;
            instanceManager = instanceMgr;
            this.itemController = itemController;
        }

        public void TryRespawn()
        {
            // Everything currently listed is despawned first; the spawn count below is seats minus
            // whatever remains. For example, with 4 seats and an emptied list, 4 spawns start.
            Despawn(Table.Cutlery.Count);
            if (Table.HasCutlery)
            {
                var target = Table.Seats.Count - Table.Cutlery.Count;

                for (var i = 0; i < target; i++)
                {
                    // Spawns are not awaited, so they can finish in any order.
                    _ = Spawn();
                }
            }
        }

        public async UniTask Spawn()
        {
            if (CutleryPrefab != null && Table != null)
            {
                var model = await itemController.Instantiate(CutleryPrefab.ID);

                if (model == null)
                    return;

                var cutlery = model.GetGameObject().GetComponent<Cutlery>();

                // Table is checked again because it can be cleared while the instantiation is
                // awaited.
                if (cutlery == null || Table == null)
                    return;

                instanceManager.Add(cutlery.GetComponent<Item>());

                cutlery.Attach(Table);

                RearrangeCutlery();
            }
        }

        public void Despawn(int count = 1)
        {
            if (CutleryPrefab != null && Table != null)
            {
                // Removes pieces from the end of the list. A null entry still uses up one of the
                // count.
                while (count > 0)
                {
                    var cutleryAmount = Table.Cutlery.Count;
                    if (cutleryAmount == 0)
                        return;

                    // Cutlery i is placed 0.35 in front of seat i, at the table's y plus the full
                    // height of its first child mesh bounds, and faces the way the seat faces.
                    var cutlery = Table.Cutlery[Table.Cutlery.Count - 1];
                    count--;

                    if (cutlery == null)
                        continue;

                    cutlery.Detach();
                    lifecycleManager.Destroy(cutlery.gameObject);
                }

                RearrangeCutlery();
            }
        }

        public void RearrangeCutlery()
        {
            for (var i = 0; i < Table.Cutlery.Count; i++)
            {
                var cutlery = Table.Cutlery[i];

                if (cutlery == null)
                    continue;

                Position(cutlery, i);
            }
        }

        public int FreeSlots()
        {
            return MaxCount() - Table.Cutlery.Count;
        }

        public int MaxCount()
        {
            return Table.TableSpawner.MaxCount();
        }

        private void Position(Cutlery cutlery, int index)
        {
            try
            {
                var seat = Table.Seats[index];

                var front = seat.transform.position + seat.transform.forward * 0.35F;
                cutlery.transform.position = new Vector3(
                    front.x,
                    Table.transform.position.y + Table.GetComponentInChildren<MeshRenderer>().bounds.extents.y * 2,
                    front.z);

                cutlery.transform.forward = seat.transform.forward;
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }

        private void OnDestroy()
        {
            // Clearing the table's reference makes the null-conditional calls from TableSeat skip
            // this spawner.
            if (Table != null)
                Table.CutlerySpawner = null;
        }

        public virtual void Initialize()
        {
            Table = GetComponent<Table>();
            Table.CutlerySpawner = this;
        }
    }
}
