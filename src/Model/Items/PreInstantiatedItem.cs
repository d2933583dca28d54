using System.Linq;
using Welnotia;
using Cysharp.Threading.Tasks;
using Main.Galmeno.Application.Model.Behaviour;
using Manager;
using Model.Placement;
using UnityEngine;
using Zenject;

namespace Model.Items {
    /*
     * Represents an item with it's span or transformation not finally decided yet e.g. in preview mode
     *
     * Offers a function to finalize the instantiation process and a status informing about the last state.
     *
     * The created item will not be automatically applied in Unitys hierarchy, since this instantiation is not always
     * wanted (e.g. when the context menu of an item is shown, which could also belong to another item).
     */
    public class PreInstantiatedItem {
        private readonly Surface surface;
        private readonly Item blueprint;
        private readonly Vector3 position;
        private readonly Quaternion rotation;
        private readonly InstanceManager instanceManager;
        private readonly LifecycleManager lifecycleManager;
        private readonly BpInterface bpInterface;

        public class Factory : Factory<Item, Surface, Vector3, Quaternion, PreInstantiatedItem> { }

        public InstantiationStatus LastItemStatus { get; private set; }

        [Inject]
        public PreInstantiatedItem(
            Item bluep,
            Surface surf,
            Vector3 pos,
            Quaternion rot,
            LifecycleManager lifecycleMgr,
            InstanceManager instanceMgr,
            [InjectOptional] BpInterface bpInt) {
            surface = surf;
            blueprint = bluep;
            lifecycleManager = lifecycleMgr;
            instanceManager = instanceMgr;
            bpInterface = bpInt;
            position = pos;
            rotation = rot;
        }

        public UniTask<Item> InstantiatedItem() {
            if (InstantiationPossible()) return lifecycleManager.Create(blueprint.ID, position, rotation);
            else return UniTask.FromResult<Item>(null);
        }

        private bool InstantiationPossible() {
            LastItemStatus = GetStatus();

            switch (LastItemStatus) {
                case InstantiationStatus.SurfaceUnusable:
                    Debug.Log("Surface was unusable.");
                    return false;
                case InstantiationStatus.BPLimitReached:
                    Debug.Log("BP is active and the item count limit was reached => Limiter was set.");
                    return false;
                case InstantiationStatus.BlueprintInvalid:
                    Debug.Log("Blueprint was invalid.");
                    return false;
                case InstantiationStatus.LifemanErrorBlueprintNotFound:
                    Debug.Log("Could not create the Item. Tried to fetch blueprint in LifecycleManager but returned null.");
                    return false;
            }

            return true;
        }

        private InstantiationStatus GetStatus() {
            if (blueprint == null) {
                return InstantiationStatus.BlueprintInvalid;
            }

            if (bpInterface != null && bpInterface.UserHasBP) {
                // Check if the bp limitation is active and item count has reached its limit.
                if (bpInterface.BpShouldLimitPlacement) {
                    var max = bpInterface.GetArticleCountMax(blueprint.ID);
                    if (max >= 0) {
                        var count = instanceManager.AllItems.Count(item => item.ID == blueprint.ID);
                        if (count >= max) {
                            return InstantiationStatus.BPLimitReached;
                        }
                    }
                }
            }

            return surface.IsPlaceable
                ? InstantiationStatus.CreationOk
                : InstantiationStatus.SurfaceUnusable;
        }

        [System.Diagnostics.Conditional("DEBUG_INSTANTIATEITEMPROCESS")]
        private static void Log(string msg) {
        }
    }
}
