/*
 * Ties a Unity GameObject to an ECS entity: when Zenject injects it, one Entity is created and the
 * GameObject, its Transform and this component are mapped to it through the Lookup tables. Any
 * Item, Table, TableSeat or Placeable found on the same GameObject is also mapped and attached as
 * an entity component. A TableSeat additionally gets a Countable tag, which puts it in the group
 * CountTableSeatSystem counts. OnDestroy undoes the same mappings and destroys the entity.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Main.Galmeno.Application.Model.Behaviour;
using Model.Behaviour;
using Model.Placement;
using Plugins.Spaghetti.GalreVik.TinyECS.Entities;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;
using Debug = UnityEngine.Debug;

namespace ECS.Entities
{
    [Obsolete("Should be removed! This is a left over from the TinyECS experiment")]
    public class GameObjectEntity : MonoBehaviour
    {
        [FormerlySerializedAs("entity")]
        public Entity Entity;
        Item item;
        Placeable placeable;
        Table table;
        TableSeat seat;
        bool injectRun;

        [Inject]
        public void Inject()
        {
            // The flag is set only after every step below has finished, so a second injection
            // would create a second Entity and leave the first one's lookups in place.
            if (injectRun)
            {
                throw new InvalidOperationException("Multiple injection is not allowed");
            }

            // The Entity must exist before the lookups and component steps run, because each of
            // them registers against it.
            Entity = Entity.Create();
            RegisterLookup();

            GetItem();
            GetTable();
            GetSeat();
            GetPlaceable();

            injectRun = true;
        }

        void RegisterLookup()
        {
            // All three keys map to the same Entity, so code holding any one of them can find the
            // entity.
            Lookup<GameObjectEntity>.Add(this, Entity);
            Lookup<Transform>.Add(transform, Entity);
            Lookup<GameObject>.Add(gameObject, Entity);
        }

        void GetPlaceable()
        {
            placeable = GetComponent<Placeable>();
            // A missing component is normal; the field stays null and OnDestroy uses that null to
            // skip its removal.
            if (placeable == null)
            {
                return;
            }
            Lookup<Placeable>.Add(placeable, Entity);
            Entity.SetComponent(placeable);
        }

        void SetInstancedRendering()
        {

        }

        void GetItem()
        {
            item = GetComponent<Item>();
            if (item == null)
            {
                return;
            }
            Lookup<Item>.Add(item, Entity);
            Entity.SetComponent(item);
        }

        void GetSeat()
        {
            seat = GetComponent<TableSeat>();
            if (seat == null)
            {
                return;
            }
            Lookup<TableSeat>.Add(seat, Entity);
            Entity.SetComponent(seat);
            // The Countable tag plus the TableSeat puts this entity into Group<Countable,
            // TableSeat>, which fires CountTableSeatSystem's add listener.
            Entity.SetComponent(new ECS.Tags.Countable());
        }

        void GetTable()
        {
            table = GetComponent<Table>();
            if (table == null)
            {
                return;
            }
            Lookup<Table>.Add(table, Entity);
            Entity.SetComponent(table);
        }

        void OnDestroy()
        {
            Lookup<GameObjectEntity>.Remove(this);
            Lookup<Transform>.Remove(transform);
            Lookup<GameObject>.Remove(gameObject);

            // Only components found during injection were added to a lookup, so each removal is
            // guarded by the same null check.
            if (item != null)
            {
                Lookup<Item>.Remove(item);
            }

            if (placeable != null)
            {
                Lookup<Placeable>.Remove(placeable);
            }

            if (table != null)
            {
                Lookup<Table>.Remove(table);
            }
            
            if (seat != null)
            {
                Lookup<TableSeat>.Remove(seat);
            }
            
            // The entity is destroyed last, after every lookup pointing at it has been removed.
            Entity.Destroy();
        }
        
        [Conditional("DEBUG_GAMEOBJECTENTITY")]
        static void Log(string msg)
        {
            Debug.Log($"#{MethodBase.GetCurrentMethod().DeclaringType}#{msg}");
        }
    }
}
