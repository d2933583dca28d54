/*
 * Registry of SerializeTransformObject instances that CreatePresetSystem writes into presets. The
 * set ignores duplicate adds and removes of items it does not hold. Transforms returns a read-only
 * copy, so later Add or Remove calls do not change a collection already handed out.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JetBrains.Annotations;
using Systems.Persistence.Behaviours;

namespace Systems.Persistence.Presets {
    [UsedImplicitly]
    public class SerializeTransformObjectSystem {
        private readonly HashSet<SerializeTransformObject> transforms = new HashSet<SerializeTransformObject>();
        
        public IReadOnlyCollection<SerializeTransformObject> Transforms { get { return new ReadOnlyCollection<SerializeTransformObject>(transforms.ToList()); } }

        public void Add(SerializeTransformObject t) {
            transforms.Add(t);
        }
        
        public void Remove(SerializeTransformObject t) {
            transforms.Remove(t);
        }
    }
}
