using Plugins.Spaghetti.GalreVik.MessagePacks;
using UnityEngine;
using UnityEngine.Networking;

namespace Plugins.Spaghetti.GalreVik.BpConnect
{
    public abstract class BpCommand
    {
        /// <summary>The request's path and query on the BanquetProfi server.</summary>
        public abstract string Route { get; }

        protected BpCommand()
        {
        }
    }
}
