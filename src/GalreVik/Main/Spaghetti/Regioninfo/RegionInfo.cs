using Main.Galmeno.Manager.Region;

namespace GalreVik.Main.Spaghetti.Regioninfo
{
    // The region of a room: its country and county, the ExposedRegionID the seating rule sets are chosen by,
    // and a notice when no rule set exists for that county (the default region's rules are used then).
    [System.Serializable]
    public class RegionInfo
    {
        public Country Country { get; }
        public County County { get; }
        public ExposedRegionID Region { get; }
        public string WarningNotice { get; }

        public RegionInfo(Country country, County county)
        {
            Country = country;
            County = county;
            if (System.Enum.TryParse(country.ID + "_" + county.ID, out ExposedRegionID region))
            {
                Region = region;
            }
            else
            {
                WarningNotice = "Keine Bestuhlungsregeln für " + county.Name + " in " + country.Name + ": es gelten die Regeln von " + Region + ".";
            }
        }
    }
}
