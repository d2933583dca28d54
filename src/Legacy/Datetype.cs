/*
 * Selects a date component: day, month or year.
 */
namespace Legacy
{
    public enum Datetype
    {
        Day,
        Month,
        Year
    }
}
