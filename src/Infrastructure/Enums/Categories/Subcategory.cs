namespace Infrastructure.Enums.Categories
{
    /// <summary>
    /// Contains every Category and Subcategory there is.
    /// </summary>
    public enum Category
    {
        Furniture,
        Technology,
        Other,
        Catering,
        Hidden = 99
    }

    public interface IHasVariantGroup
    {
        public Infrastructure.IModel.IVariantGroup GetVariantGroup();
    }

    // intentionally without flag attributes, they are easier and more readable without

    public enum Subcategory
    {
        // Furniture:
        Table = 0,
        Seat = 1,
        Couch = 2,

        // Technology:
        Video = 3,
        Audio = 4,
        Stage = 5,
        Light = 6,

        // Other
        Dispenser = 7,

        // Catering
        Gastronomic = 8,
        Plants = 9,
        Separator = 10,
        BuffetBar = 11,
        Garden = 12,
        Other = 13,
        TableSeat = 14,
        Tables = TableSeat,
        Decoration = 15,
        Hidden = 99
    }
}
