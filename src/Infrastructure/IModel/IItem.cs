using Infrastructure.Enums.Categories;
using UnityEngine;

namespace Infrastructure.IModel
{
    /// <summary>
    /// Item with a scene object and a preview sprite, grouped through IHasVariantGroup.
    /// </summary>
    public interface IItem : IHasVariantGroup
    {
        public int GetUniqueId();
        public string GetDisplayName();
        //Returns either the variant name or, if unset, the display name
        public string GetVariantName();
        public GameObject GetGameObject();
        public Sprite GetPreviewImage();
        // forces the layer and component changes to look like icons if they are not already applied
        public void UpdateLayersForIconUse();
    }
}
