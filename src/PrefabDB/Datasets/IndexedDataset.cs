/*
 * Base for dataset entries: an immutable key plus a mutable Index that owners renumber after
 * sorting; ToString shows both.
 */
namespace PrefabDB.Datasets
{
    public abstract class IndexedDataset<T>
    {
        public readonly T Key;
        public int Index;

        protected IndexedDataset(T key, int index) {
            Key = key;
            Index = index;
        }

        public override string ToString() {
            return "ItemDataset (key:" + Key + ",index:" + Index + ")";
        }
    }
}
