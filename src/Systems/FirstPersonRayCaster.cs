/*
 * Turns mouse clicks into actions on whatever lies at the centre of the camera view, using the
 * injected controller's mouse-mode flag to pick the action each frame. With mouse mode off, a
 * right click casts an unlimited ray that ignores the wall layer. The first hit object with a
 * MaterialCollider in its children is selected and opened in the material UI along with its
 * variants. With mouse mode on, a left click casts only against the wall layer, up to 4 units, and
 * toggles any DoorAnimator it hits.
 */
using Main.Galmeno.Application.Model.Behaviour;
using UI.MaterialDetailView;
using Model.Behaviour;
using Plugins.Spaghetti.GalreVik.Util.Hardware;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using Zenject;

namespace Systems
{
    class FirstPersonRayCaster : MonoBehaviour
    {
        FirstPersonController FPC;
        MaterialCollider selectedMatCol;

        [Inject]
        void Inject(FirstPersonController FPC)
        {
            this.FPC = FPC;
        }

        void Update()
        {
            if (!FPC.mouseModeActive)
            {
                GetMouseInputRight();
                return;
            }
            GetMouseInputLeft();
        }

        private void GetMouseInputRight()
        {
            if (Mouse.Button.Get.Right)
            {
                // A layer index n becomes bit n of the mask, so layer 8 gives 256; inverting that
                // bit lets the ray hit every layer except walls.
                LayerMask mask = 1 << LayerMask.NameToLayer("wall");
                mask = ~mask; // select everything except walls

                // Without a camera there is no view centre to cast from, so the click is ignored.
                if (FPC.Camera == null)
                    return;

                RaycastHit hit; // where info about the raycast will be stored (if we hit something)

                // The viewport point (0.5, 0.5) is the centre of the camera view.
                var ray = FPC.Camera.ViewportPointToRay(new Vector3(.5f, .5f, 0f));

                if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask))
                {

                      // Stored in a field, so the last material selected stays referenced until
                      // another hit replaces it.
                      selectedMatCol = hit.transform.GetComponentInChildren<MaterialCollider>();
                      if (selectedMatCol != null)
                      {
                          selectedMatCol.SelectMaterial();
                          MaterialUISystem.Instance.Enable(selectedMatCol, selectedMatCol.materialVariants);
                      }
                }
            }
        }

        private void GetMouseInputLeft()
        {
            if (Mouse.Button.Get.Left)
            {
                // This mask is not inverted, so here the ray can hit only objects on the wall
                // layer.
                LayerMask mask = 1 << LayerMask.NameToLayer("wall");

                RaycastHit hit; // where info about the raycast will be stored (if we hit something)

                var ray = FPC.Camera.ViewportPointToRay(new Vector3(.5f, .5f, 0f));

                // The 4-unit limit means only doors within reach respond.
                if (Physics.Raycast(ray, out hit, 4f, mask))
                {
                    var doorAnim = hit.transform.GetComponentInChildren<DoorAnimator>();

                    if (doorAnim)
                    {
                        doorAnim.OpenClose();
                    }
                }
            }
        }
    }
}
