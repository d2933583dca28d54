using Plugins.Infrastructure.MessagePack;
using Plugins.Infrastructure.MessagePack.Networking;
using Plugins.Spaghetti.GalreVik.MessagePacks;
using UnityEngine;
using UnityEngine.Networking;

namespace Plugins.Spaghetti.GalreVik.BpConnect
{
    public abstract class BpCommand
    {
        protected BpCommand()
        {
        }
    }
}
