/// <summary>
/// Three clear directions: None, BackToFront or FrontToBack.
/// </summary>
public enum ClearDirection
{
    None,
    BackToFront,
    FrontToBack
}
