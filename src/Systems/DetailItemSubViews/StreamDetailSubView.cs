/*
 * Edits the stream URL of the item that carries a StreamViewer. UpdateVisibility copies the
 * viewer's TargetStreamURL into the input field. Text from the field is pushed back to the viewer
 * and to any Videoable child.
 */
using Main.Galmeno.Application.Model.Behaviour;
using Model.Behaviour;
using RenderHeads.Media.AVProVideo;
using UnityEngine.UI;
using UniRx;
using TMPro;
using MelnoRex.StandDesigner.Model.Mono;
using UnityEngine;

namespace Systems.DetailItemSubViews
{
    public class StreamDetailSubView : DetailItemSubView
    {
        public TMP_InputField StreamURLInputField;
        public Button ConnectToStreamButton;

        public override bool CheckVisibility<T>(Item _item)
        {
            return base.CheckVisibility<StreamViewer>(_item);
        }

        public override void Bind()
        {
            Bind(StreamURLInputField).To(SetStreamURL);
        }

        public override void UpdateVisibility(Item _item, System.Collections.Generic.List<Item> previewItems)
        {
            base.UpdateVisibility(_item, previewItems);

            // Without a MediaPlayer on the item, the field keeps whatever text it held before.
            if (item.GetComponent<MediaPlayer>() == null)
            {
                return;
            }

            var url = item.GetComponent<StreamViewer>().TargetStreamURL.Value;
            StreamURLInputField.text = url;
        }

        private void SetStreamURL(string url)
        {
            // Empty or null URLs are ignored. SetValueAndForceNotify notifies subscribers even
            // when the URL is unchanged.
            if(item && !string.IsNullOrEmpty(url))
            {
                item.GetComponent<StreamViewer>().TargetStreamURL.SetValueAndForceNotify(url);
                item.GetComponentInChildren<Videoable>()?.SetNewVideoURL(url);
            }
        }
    }
}
