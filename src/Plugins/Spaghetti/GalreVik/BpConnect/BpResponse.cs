using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.BpConnect
{
    /// <summary>
    /// A successful answer of the BanquetProfi server: the finished request and a message saying what was asked.
    /// </summary>
    public class BpResponse
    {
        public WWW WWW { get; }
        public string Message { get; }

        public BpResponse(WWW www, string message)
        {
            WWW = www;
            Message = message;
        }
    }
}
