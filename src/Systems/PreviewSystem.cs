/*
 * Parents the injected preview camera under this object in Start and hands it the FarIn, FarOut
 * and Target transforms set on this component.
 */
using JetBrains.Annotations;
using Systems.Persistence;
using UniRx;
using UnityEngine;
using Zenject;

namespace Systems
{
    public class PreviewSystem : MonoBehaviour
    {
        private Behaviour.PreviewCamera previewCamera;
        
        public Transform FarIn;
        public Transform FarOut;
        public Transform Target;

        [Inject, UsedImplicitly]
        void Inject(Behaviour.PreviewCamera previewCam) {
            previewCamera = previewCam;
        }
        
        void Start() {
            // Start depends on Inject having run first, because previewCamera is only set there.
            previewCamera.transform.parent = transform;
            previewCamera.FarIn = FarIn;
            previewCamera.FarOut = FarOut;
            previewCamera.Target = Target;
        }
    }
}
