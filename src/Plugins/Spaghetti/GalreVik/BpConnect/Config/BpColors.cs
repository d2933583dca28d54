using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.BpConnect.Config
{
    /// <summary>
    /// The text colours of the BanquetProfi counts: placed against booked.
    /// </summary>
    [CreateAssetMenu(fileName = "BpColors", menuName = "GoinPlaces/Settings/BpColors")]
    public class BpColors : ScriptableObject
    {
        [SerializeField] private Color defaultTextColor = Color.black;
        [SerializeField] private Color unknownValue = Color.gray;
        [SerializeField] private Color valueTooHigh = Color.red;
        [SerializeField] private Color valuesMatch = Color.green;

        public Color DefaultTextColor => defaultTextColor;
        public Color UnknownValue => unknownValue;
        public Color ValueTooHigh => valueTooHigh;
        public Color ValuesMatch => valuesMatch;
    }
}
