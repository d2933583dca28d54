namespace Manager
{
    /// <summary>
    /// The export manager (ExportManager): exports the layout plan as an SVG file.
    /// </summary>
    public interface IExportManager
    {
    }
}
