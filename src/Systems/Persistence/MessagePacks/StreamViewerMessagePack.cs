using System.Linq;
using JetBrains.Annotations;
using MessagePack;
using Model.Behaviour;
using UnityEngine;

namespace Systems.Persistence.MessagePacks
{
    [MessagePackObject]
    public class StreamViewerGroupMessagePack
    {
        [Key(0)] public int FileID;
        [Key(1)] public StreamViewerMessagePack[] StreamViewerMessagePacks;
        [Key(2)] public bool isFixed;

        [JetBrains.Annotations.UsedImplicitlyAttribute]
        public StreamViewerGroupMessagePack() { }

        public StreamViewerGroupMessagePack(Main.Galmeno.Application.Model.Behaviour.Item item)
        {
            this.FileID = item.InstanceID;
            this.StreamViewerMessagePacks = item.GetComponentsInChildren<StreamViewer>()
                .Select(r => new StreamViewerMessagePack(r))
                .ToArray();
            this.isFixed =item.GetComponentInChildren<IgnoreAsParent>() != null;
        }

        [System.Diagnostics.Conditional("DEBUG_STREAMVIEWERGROUPMESSAGEPACK")]
        private static void Log(string msg)
        {
#if DEBUG_STREAMVIEWERGROUPMESSAGEPACK
            UnityEngine.Debug.Log("[StreamViewerGroupMessagepack] "+msg);
#endif
        }
    }

    [MessagePackObject]
    public class StreamViewerMessagePack
    {
        [Key(0)] public string SavedStreamURL;
        [Key(1)] public Color SavedChromaKeyColor;
        [Key(2)] public float SavedChromaKeyCutOff;
        [Key(3)] public float SavedChromaKeySmoothing;

        [UsedImplicitly]
        public StreamViewerMessagePack() { }

        public StreamViewerMessagePack(Model.Behaviour.StreamViewer streamViewer)
        {
            if (!string.IsNullOrEmpty(streamViewer.TargetStreamURL.Value))
            {
                this.SavedStreamURL = streamViewer.TargetStreamURL.Value;
            }

            try
            {
                Material material = streamViewer.TargetAppliedRenderer.material;
                if (streamViewer.TargetAppliedRenderer.material.HasProperty("_MaskCol"))
                {
                    Color col = material.GetColor("_MaskCol");
                    this.SavedChromaKeyColor = col;
                }
                if (streamViewer.TargetAppliedRenderer.material.HasProperty("_Sensitivity"))
                {
                    float sens = -99f;
                    sens = material.GetFloat("_Sensitivity");
                    if (sens > 0)
                        this.SavedChromaKeyCutOff = sens;
                }
                if (streamViewer.TargetAppliedRenderer.material.HasProperty("_Smooth"))
                {
                    float smooth = -99f;
                    smooth = material.GetFloat("_Smooth");
                    if (smooth > 0)
                        this.SavedChromaKeySmoothing = smooth;
                }
                
            }
            catch
            {
                Debug.Log("[StreamViewerMessagePack] Problem with saving a stream viewer! Potentially not assigned [TargetAppliedRenderer]");
            }
        }
    }
}
