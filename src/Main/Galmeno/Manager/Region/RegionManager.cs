/*
 * Resolves region strings into country and county pairs and publishes each result. A fixed table
 * of two countries and their counties is built at injection, and room changes go through
 * SignAndSetRoomInfo, which turns a room's region enum text into a lookup string. CreateRegionInfo
 * splits the string and looks up the country by ID, then the county within it. It may infer the
 * country from the county through the ExposedRegionID names. It falls back to the first country's
 * first county when a lookup fails, and pushes every result to OnRegionInfoChange with forced
 * notification.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Plugins.GalreVik.BoxImporter.BoxRooms;
using GalreVik.Main.Spaghetti.Regioninfo;
using Plugins.GalreVik.Scenes.Rooms;
using UniRx;
using UnityEngine;
using Zenject;

namespace Main.Galmeno.Manager.Region
{
    public class RegionManager
    {
        /// <summary>
        /// Lookup table; entry 0, Österreich with Wien as its first county, supplies the fallback
        /// region.
        /// </summary>
        private readonly List<Country> countries           = new List<Country>();
        
        /// <summary>
        /// Flat list of the counties of every country, in table order.
        /// </summary>
        public readonly List<County> AvailableCounties = new List<County>();
        
        /// <summary>
        /// Set with forced notification on each resolution, so subscribers fire even when the same
        /// value repeats.
        /// </summary>
        public ReactiveProperty<RegionInfo> OnRegionInfoChange = new ReactiveProperty<RegionInfo>();


        [Inject]
        public void Inject(RoomSystem roomSystem) {
            // The table is filled before subscribing, since the room handler resolves regions from
            // it.
            InitCountryList();
            roomSystem
                .OnRoomChanged()
                .Subscribe(SignAndSetRoomInfo);
        }

        public void UpdateRegionForBoxRoom(BoxRoom boxRoom)
        {
            // Re-resolves from the box room's current Region enum text; SignAndSetRoomInfo skips
            // box rooms, so they are updated here.
            boxRoom.UpdateRegion(CreateRegionInfo(boxRoom.RegionInfo.Region.ToString()));
        }

        private void InitCountryList() {
            List<County> counties = new List<County>();

            counties.Add(new County("W", "Wien"));
            counties.Add(new County("NÖ", "Niederösterreich"));
            counties.Add(new County("OÖ", "Oberösterreich"));
            counties.Add(new County("ST", "Steiermark"));
            counties.Add(new County("S", "Salzburg"));
            counties.Add(new County("K", "Kärnten"));
            counties.Add(new County("V", "Vorarlberg"));
            counties.Add(new County("B", "Burgenland"));
            counties.Add(new County("TI", "Tirol"));
            
            // Country copies the list and AddRange copies its entries, so clearing counties
            // afterwards empties neither.
            countries.Add(new Country("AUT", "Österreich", counties));
            AvailableCounties.AddRange(counties);
            counties.Clear();


            counties.Add(new County("SL", "Saarland"));
            counties.Add(new County("NRW", "Nordrhein-Westfalen"));
            counties.Add(new County("BW", "Baden-Würtemberg"));
            counties.Add(new County("BA", "Bayern"));
            counties.Add(new County("BE", "Berlin"));
            counties.Add(new County("BRA", "Brandenburg"));
            counties.Add(new County("BRE", "Bremen"));
            counties.Add(new County("HA", "Hamburg"));
            counties.Add(new County("HE", "Hessen"));
            counties.Add(new County("MV", "Meckenburg-Vorpommern"));
            counties.Add(new County("N", "Niedersachsen"));
            counties.Add(new County("RP", "Rheinland-Pfalz"));
            counties.Add(new County("SA", "Sachsen"));
            counties.Add(new County("SAAN", "Sachsen-Anhalt"));
            counties.Add(new County("SH", "Schleswig-Holstein"));
            counties.Add(new County("TÜ", "Thüringen"));
            countries.Add(new Country("D", "Deutschland", counties));
            AvailableCounties.AddRange(counties);
            counties.Clear();
        }

        public RegionInfo CreateRegionInfo(string regionString) {
            if (string.IsNullOrEmpty(regionString)) {
                // Empty input yields the fallback: the first country with its first county.
                RegionInfo standardRegioninfo = new RegionInfo(countries[0], countries[0].Counties[0]);
                OnRegionInfoChange.SetValueAndForceNotify(standardRegioninfo);
                return standardRegioninfo;
            }
            
            List<string> regionSplit=new List<string>();
            // Both separators are accepted; for example "AUT / ST" and "AUT_ST" both give "AUT"
            // and "ST" after trimming.
            if (regionString.Contains("/"))
            {
                //new format: Austria / Steiermark
                regionSplit = regionString.Split('/').ToList();
            }
            else
            {
                //old format: Austria_Steiermark
                regionSplit = regionString.Split('_').ToList();
            }
            
            string countryName = "";
            string countyName = "";
            // With fewer than two parts both names stay empty, and the lookups end in the
            // fallback.
            if (regionSplit.Count > 1) {
                countryName = regionSplit[0].Trim();
                countyName = regionSplit[1].Trim();
            }

            // Both parts are matched against IDs, not display names.
            Country country = GetCountry(countryName);
            // country is passed by ref, so an unknown country can be replaced by one inferred from
            // the county ID.
            County county = GetCounty(ref country, countyName);

            // Default structs carry a null ID, so any failed lookup ends in this branch.
            if (string.IsNullOrEmpty(country.ID) || string.IsNullOrEmpty(county.ID)) {
                UnityEngine.Debug.LogWarning("Error: Could not find the given country or county in our internal system.");
                RegionInfo standardRegioninfo = new RegionInfo(countries[0], countries[0].Counties[0]);
                OnRegionInfoChange.SetValueAndForceNotify(standardRegioninfo);
                return standardRegioninfo;
            } else {
                RegionInfo regionMap = new RegionInfo(country, county);
                OnRegionInfoChange.SetValueAndForceNotify(regionMap);
                return regionMap;
            }
        }

        private Country GetCountry(string countryID) {
            foreach (Country country in countries) {
                // Exact, case-sensitive ID match; with no match a default Country is returned
                // whose ID and Counties are null.
                if (country.ID.Equals(countryID)) return country;
            }
            return new Country();
        }

        private County GetCounty(ref Country country, string countyID) {
            if (CheckForLegalCountry(ref country, countyID)) {
                foreach (County county in country.Counties) {
                    if (county.ID.Equals(countyID)) return county;
                }
            }
            // Reached when no country could be settled or the county ID is not among its counties;
            // the default County has a null ID.
            UnityEngine.Debug.LogWarning("Warning: Did not find Country or County of needed RegionInfo.");
            return new County();
        }

        private bool CheckForLegalCountry(ref Country country, string countyID) {
            //check for valid country since this newly created country does not have any counties;
            if (country.Counties == null || country.Counties.Count <= 0 || string.IsNullOrEmpty(country.ID)) {
                // Scans ExposedRegionID names in declaration order for one that contains the
                // county ID and takes the text before its first '_' as the country ID; the first
                // name whose prefix is a known country wins.
                foreach (string regionName in System.Enum.GetNames(typeof(ExposedRegionID))) {
                    if (regionName.Contains(countyID)) {
                        foreach (Country tempCountry in countries) {
                            if (tempCountry.ID.Equals(regionName.Split('_')[0])) {
                                country = tempCountry;
                                return true;
                            }

                        }
                    }
                }
                return false;
            } else {
                // A country that has an ID and counties is kept unchanged.
                return true;
            }
        }
        
        public void SignAndSetRoomInfo(Room room) {
            // Null rooms and rooms carrying a BoxRoom component are left alone.
            if (room == null || room.GetComponent<BoxRoom>() != null) { return; }

                if (room.RegionInfo != null) {
                    // Expects the Region enum text in the form country_county and rejoins the two
                    // parts as "country / county" for CreateRegionInfo.
                    string countryName = room.RegionInfo.Region.ToString().Split('_')[0].Trim();
                    string countyName = room.RegionInfo.Region.ToString().Split('_')[1].Trim();
                    room.RegionInfo = CreateRegionInfo(countryName + " / " + countyName);
                } else {
                    // A room without region info gets the fallback region.
                    room.RegionInfo = CreateRegionInfo("");
                }

                OnRegionInfoChange.SetValueAndForceNotify(room.RegionInfo);
        }
        
        /// <summary>
        /// Calls to these helpers are compiled out unless DEBUG_REGIONMANAGER is defined.
        /// </summary>
        [Conditional("DEBUG_REGIONMANAGER")]
        private static void Log(string msg)
        {
        }
        
        [Conditional("DEBUG_REGIONMANAGER")]
        private static void LogWarning(string msg)
        {
        }
    }

    /// <summary>
    /// Immutable ID and name plus a private copy of the county list, taken at construction.
    /// </summary>
    public readonly struct Country
    {
        public readonly string ID;
        public readonly string Name;
        public readonly List<County> Counties;

        public Country(string ID, string Name, List<County> Counties)
        {
            this.ID = ID;
            this.Name = Name;
            this.Counties = new List<County>(Counties);
        }
    }

    /// <summary>
    /// ID and display name of one county; a default County has both set to null.
    /// </summary>
    public readonly struct County
    {
        public readonly string ID;
        public readonly string Name;

        public County(string ID, string Name)
        {
            this.ID = ID;
            this.Name = Name;
        }
    }
}
