using System.Globalization;

namespace Plugins.Spaghetti.GalreVik.BpConnect.Config
{
    /// <summary>How BanquetProfi writes its dates: the short date formats and the cultures they are read in.</summary>
    public static class BpConfig
    {
        public static string[] ShortDateFormats { get; } = { "dd.MM.yyyy", "d.M.yyyy", "dd.MM.yy", "yyyy-MM-dd", "MM/dd/yyyy", "M/d/yyyy" };

        public static CultureInfo[] SupportedCultureInfos { get; } = { CultureInfo.GetCultureInfo("de-DE"), CultureInfo.InvariantCulture, CultureInfo.GetCultureInfo("en-US") };
    }
}
