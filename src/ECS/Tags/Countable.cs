namespace ECS.Tags
{
    /// <summary>
    /// Tag component: the entity counts in the seat and table counts (CountTableSeatSystem).
    /// </summary>
    public struct Countable
    {
    }
}
