/*
 * Clickable sprite icon tied to one sink. A left click toggles the sink between active and
 * inactive and swaps between the on and off images. A right click publishes the button on
 * OnExitButtonClicked. Instances come from a Zenject memory pool.
 */
using System;
using UnityEngine;
using Systems.ExitPaths.Behaviours;
using JetBrains.Annotations;
using UniRx;
using Zenject;

namespace Systems.ExitPaths.Visualization
{
    public class EmergencyExitButton : AnchoredIcon
    {
        public Sprite OnImage;
        public Sprite OffImage;

        private readonly Subject<EmergencyExitButton> buttonClicked = new Subject<EmergencyExitButton>();
        private SpriteRenderer rend;

        public Sink Sink;

        public IObservable<EmergencyExitButton> OnExitButtonClicked => buttonClicked.AsObservable();

        [UsedImplicitly]
        public class Pool : MonoMemoryPool<EmergencyExitButton> { }

        private void Start()
        {
            // Adds a SpriteRenderer if none exists, so every button starts by showing OnImage.
            rend = GetComponent<SpriteRenderer>();
            if (rend == null)
            {
                rend = gameObject.AddComponent<SpriteRenderer>();
            }
            rend.sprite = OnImage;
        }

        public void TriggerClickLeft()
        {
            // Before Start has run there is no renderer, so clicks are ignored.
            if (rend == null)
            {
                return;
            }

            // The sprite shown is the toggle state: OnImage means the sink is active.
            if(rend.sprite == OnImage)
            {
                rend.sprite = OffImage;
                Sink.DeactivateSink();
            } 
            else
            {
                rend.sprite = OnImage;
                Sink.ActivateSink();
            }
        }
        public void TriggerClickRight()
        {
            buttonClicked.OnNext(this);
        }
    }
}
