namespace Manager
{
    /// <summary>
    /// Exports the layout plan as an SVG file and keeps the SVG text of the last export.
    /// </summary>
    public interface IExportManager
    {
        void ExportLayoutPlanSVG();

        void SetSVGString(string data);
    }
}
