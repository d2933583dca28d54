/*
 * Extends an addressable key and its loaded prefab with item metadata: a numeric id, a UUID
 * string, a display name, a variant name and a variant group, all exposed through the
 * IAddressableItemPrefab getters.
 */
using Infrastructure.Enums.Categories;
using Infrastructure.IModel;
using Model.VariantGroups;
using UnityEngine;
using System;

namespace Controller.Repositories.Prefabs
{
    [Serializable]
    public class AddressableItemPrefab : AddressablePrefab, IAddressableItemPrefab
    {
        [SerializeField] public int ID;
        [SerializeField] public string UUID;

        [SerializeField] public string ItemDisplayName;
        [SerializeField] public string ItemVariantName;
        
        /// <summary>
        /// Declared with the concrete type, since Unity does not serialize an interface-typed field
        /// marked SerializeField.
        /// </summary>
        [SerializeField] public VariantGroup VariantGroup;

        /// <summary>
        /// Example: key chair_a with display name Chair gives chair_a:Chair(...), with the group's
        /// own string form inside the parentheses.
        /// </summary>
        public override string ToString() => $"{base.ToString()}:{ItemDisplayName}({VariantGroup})";


        public string GetUUID() => UUID;
        public int GetUniqueId() => ID;
        public string GetItemDisplayName() => ItemDisplayName;
        public string GetVariantName() => ItemVariantName;

        public IVariantGroup GetVariantGroup() => VariantGroup;

        public void SetVariantGroup(IVariantGroup group)
        {
            // Null, or any IVariantGroup implementation other than VariantGroup, makes the cast
            // yield null. The field is then cleared before the exception, and the previous group
            // is lost.
            VariantGroup = group as VariantGroup;
            if (VariantGroup == null) throw new NotSupportedException(
                $"Currently we do not support any other implementation than VariantGroup. The reason we use this at all is because we need to separate .Spaghetti.* from our clean architecture");
        }
    }
}
