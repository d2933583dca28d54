/*
 * Shared string constants for injection identifiers, kept in one place so every user refers to the
 * same literal value.
 */
namespace Config.Zen
{
    public static class InjectionId
    {
        public const string ItemPrefabsId = "ItemPrefabsID";
        public const string RealtimeLightsId = "RealtimeLights";
        public const string FadeToBlackCubeId = "FadeToBlackCube";
        public const string RoomListId = "SceneRoomContextRefID";
        public const string SittingPeoplePrefabId = "SittingPeoplePrefabID";
    }
}
