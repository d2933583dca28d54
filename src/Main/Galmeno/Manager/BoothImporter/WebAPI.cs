namespace Main.Galmeno.Manager.BoothImporter
{
    /// <summary>
    /// The booth importer's link to the web; the importer only keeps it (no calls yet).
    /// </summary>
    public class WebAPI
    {
    }
}
