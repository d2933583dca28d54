/*
 * Mirrors Unity's 32 layers as an enum whose numeric value equals the layer index. The
 * DescriptionAttribute text on members can be read through System.ComponentModel.
 */
using System.ComponentModel;

namespace Infrastructure.Layers
{
    /// <summary>
    /// Constants of all layers, so that they can be called name based without accessing the name property of each layer.
    /// https://forum.unity.com/threads/how-to-list-all-layers-in-the-unity-editor-using-c-scripting.978604/
    /// </summary>
    public enum Layer
    {
        [Description("Everything that is not associated with any other layer")]
        Default,

        [Description("A camera defines background drawing by using a skybox, solid color, or a color gradient by settings for this layer.")]
        TransparentFX,

        [Description("Surfaces with this layer will not get raycasted.")]
        IgnoreRaycast,

        /// <summary>
        /// L3, L6, L7 and L29 to L31 fill otherwise unnamed indices, so the implicit numbering of
        /// the members that follow stays aligned with the layer slots.
        /// </summary>
        L3,

        Water,

        [Description("A Canvas component should be associated with this layer.")]
        UI,

        L6,
        L7,

        [Description("Ignores games's top down camera.")]
        IgnoreTopDown,

        [Description("Objects that are on this can be selected by any controller and have a toggled outline.")]
        Selectables,

        [Description("Ignores VR cameras.")]
        IgnoreVR,

        /// <summary>
        /// From here on the values are explicit, and the implicit members above run from 0 to 10.
        /// Inserting a member above this line would make IgnoreVR also take 11 and silently
        /// duplicate Floor instead of raising an error.
        /// </summary>
        Floor = 11,
        Player = 12,

        [Description("Objects that are on this layer can not stack")]
        Obstacles = 13,

        EscapeRoute = 14,

        [Description("Test Layer for 3rd party obj. Stable track Mesh Combiner obj")]
        TestOBJ = 15,

        [Description("Ignores all physics related logic.")]
        IgnorePhysics = 16,

        [Description("Only show Object in VR ")]
        VROnly = 17,

        [Description("Used for rendering the mini model preview.")]
        MiniModelPreview = 18,

        [Description("Used for rendering the selectable icon (in the item edit UI)")]
        SelectableIcon = 19,

        [Description("EndlessFloor for Roof")]
        EndlessPlane = 20,

        [Description("An Object the prevents objects from entering / sorrounded with one of those is stacked on by default")]
        ExteriorObjectBlocking = 21,
        PostProcessing = 22,

        [Description("Objects that are on this are highlighted by the post processor.")]
        OtherPlayers = 23,

        Placeable = 24,
        Stackable = 25,
        Decorative = 26,
        Measureable = 27,
        OtherAvatar = 28,
        /// <summary>
        /// These continue implicitly from OtherAvatar = 28 as 29, 30 and 31, the last of the 32
        /// slots.
        /// </summary>
        L29,
        L30,
        L31
    }
}
