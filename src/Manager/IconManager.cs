namespace Manager
{
    /// <summary>
    /// Bound by ProjectInstaller for the top-down icons of the items; the items' ItemTopdownIcon components draw them,
    /// and nothing asks this service for anything.
    /// </summary>
    public class IconManager
    {
    }
}
