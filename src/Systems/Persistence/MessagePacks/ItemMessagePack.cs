/*
 * Captures one scene item for a preset: its prefab ID, its own InstanceID, the InstanceID of its
 * parent Item, its index among its siblings, its world position and rotation, its local scale and
 * its active-self flag. ParentFileID and IndexInParent default to -1, so that "no parent" can be
 * told apart from a real ID or from index 0.
 */
using MessagePack;
using UnityEngine;
using Main.Galmeno.Application.Model.Behaviour;
using JetBrains.Annotations;
using Logger = Plugins.Spaghetti.GalreVik.Util.Log.Log;


namespace Systems.Persistence.MessagePacks {
    [MessagePackObject]
    public class ItemMessagePack {
        [Key(0)]
        public int PrefabID;
        
        [Key(1)]        
        public int FileID; // Same as in hierarchy on prefab of scene, for identifying on import
        
        [Key(2)]   
        public int ParentFileID = -1; 

        [Key(3)]
        public Vector3 Position;
        [Key(4)]
        public Vector3 LocalScale;
        [Key(5)]
        public Quaternion Rotation;
        [Key(6)]
        public bool Enabled;

        [Key(7)] // index in parent. For sorting in hierarchy. by MoveToTop Feature
        public int IndexInParent = -1;

        [UsedImplicitly]
        public ItemMessagePack() {}
        
        public ItemMessagePack(Item item) {
            PrefabID = item.ID;
            FileID = item.InstanceID;

            // A root object keeps both -1 defaults. A parent that has no Item component keeps
            // ParentFileID at -1, but the item still gets its sibling index.
            if (item.transform.parent != null) {
                var parent = item.transform.parent.GetComponent<Item>();
                if (parent != null) { ParentFileID = parent.InstanceID; }
                
                //  Index In Parent Calculation 
                for (int i = 0; i < item.transform.parent.childCount; i++) {
                    if (item.transform.parent.GetChild(i) == item.transform) {
                        IndexInParent = i;
                        break;
                    }
                }
            }
            Position = item.transform.position;
            LocalScale = item.transform.localScale;
            Rotation = item.transform.rotation;
            // activeSelf records the item's own flag and ignores whether its parents are active.
            Enabled = item.gameObject.activeSelf;
        }

        public override string ToString() {
            return string.Format("{0},{1},{2},{3},{4},{5}", PrefabID, FileID, ParentFileID, Position, Rotation, LocalScale);
        }
        
        /// <summary>
        /// Calls to this method are compiled out unless the DEBUG_ITEMMESSSAGEPACK symbol is
        /// defined.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_ITEMMESSSAGEPACK")]
        private static void Log(string msg) { Logger.Debug(msg); }
    }
}
