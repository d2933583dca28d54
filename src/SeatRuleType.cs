/// <summary>
/// Seat rule choices: None, RowsX, RowsY or Gala.
/// </summary>
public enum SeatRuleType
{
    None,
    RowsX,
    RowsY,
    Gala
}
