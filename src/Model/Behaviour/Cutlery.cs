using UnityEngine;

namespace Model.Behaviour
{
    /// <summary>
    /// One set of cutlery on a table, in front of a seat (SpawnCutlery places it).
    /// </summary>
    [DisallowMultipleComponent]
    public class Cutlery : MonoBehaviour
    {
        [HideInInspector] public Table Table;

        public void Attach(Table t)
        {
            if (t == null || t == Table)
                return;

            Detach();
            transform.parent = t.transform;
            Table = t;
            Table.Cutlery.Add(this);
            Table.HasCutlery = true;
            Table.SetDirty();
        }

        public void Detach()
        {
            if (Table == null)
                return;

            Table.Cutlery.Remove(this);
            Table.SetDirty();
            Table = null;
        }

        private void OnDestroy()
        {
            Detach();
        }
    }
}
