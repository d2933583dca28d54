/*
 * Draws distance measurements to the nearest wall in four horizontal directions, each with a line
 * and an on-screen label, measured either from a fixed point or from an object being placed. Four
 * line renderers are built up front and survive scene loads. The four labels are created only once
 * the notification system reports its dialog system, because they are parented to the canvas named
 * DialogsCanvas. Each frame, Tick casts from MeasureFromPosition when set, otherwise from the
 * placing object's collider edges, and hides everything when neither is set. Slot i ties one ray
 * direction, one line and one label together.
 */
using Model.Placement;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.Spaghetti.GalreVik.Util.Coloring;
using TMPro;
using UnityEngine;
using UniRx;
using Zenject;

namespace Manager
{
    public class WallMeasurementManager : ITickable
    {
        /// <summary>
        /// When false, Tick returns at once and leaves lines and labels as they were last shown.
        /// </summary>
        public bool Enabled { get; set; }
        public GameObject PlacingObject { get; set; }
        /// <summary>
        /// Takes priority over PlacingObject when both are set.
        /// </summary>
        public Vector3? MeasureFromPosition { get; set; }

        private CameraSystem cameraSystem;

        private Material lineRendererMaterial;
        private Transform wallMeasurementTextPrefab;

        private System.Collections.Generic.List<LineRenderer> lines
            = new System.Collections.Generic.List<LineRenderer>();
        private System.Collections.Generic.List<GameObject> tooltips
            = new System.Collections.Generic.List<GameObject>();

        [Inject]
        private WallMeasurementManager(
            CameraSystem cameraSystem,
            [Inject(Id = "LineRenderererMaterialGreyID")]
            Material lineRendererMaterial,
            [Inject(Id = "WallMeasurementTextPrefabID")]
            Transform wallMeasurementTextPrefab,
            NotificationSystem notificationSys)
        {
            this.cameraSystem = cameraSystem;

            // Each emission runs OnDialogSystemRegistered, which appends four labels to the list.
            notificationSys.OnDialogSysRegistered.Subscribe
                (_ =>
                {
                    OnDialogSystemRegistered();
                }
                );

            this.lineRendererMaterial = lineRendererMaterial;
            this.wallMeasurementTextPrefab = wallMeasurementTextPrefab;

            // Creates one line renderer per measuring direction; they start hidden and are shown
            // only when their ray hits.
            for (int i = 0; i < 4; i++)
            {
                GameObject lineRendererGO =
                new GameObject("MeasurementLineRenderer_" + i);
                var lineRenderer = lineRendererGO.AddComponent<LineRenderer>();
                lines.Add(lineRenderer);
                SetLineRendererProperties(lineRenderer);
                lineRenderer.enabled = false;
                GameObject.DontDestroyOnLoad(lineRendererGO);
            }
        }

        private void OnDialogSystemRegistered()
        {
            for (int i = 0; i < 4; i++)
            {
                var tooltip = GameObject.Instantiate
            (wallMeasurementTextPrefab);

                // Looked up by name at call time, so the canvas must exist when the dialog system
                // registers.
                tooltip.SetParent(GameObject.Find("DialogsCanvas").transform);
                tooltip.gameObject.layer = 5;
                tooltip.gameObject.SetActive(false);
                tooltips.Add(tooltip.gameObject);
            }
        }

        private void SetLineRendererProperties(LineRenderer lineRenderer)
        {
            lineRenderer.useWorldSpace = true;
            lineRenderer.material = lineRendererMaterial;
            lineRenderer.alignment = LineAlignment.View;
            lineRenderer.startWidth = 0.05f;
            lineRenderer.endWidth = 0.05f;
            lineRenderer.startColor = Colors.AliceBlue;
            lineRenderer.endColor = Colors.AliceBlue;
            lineRenderer.gameObject.layer = 5;
        }

        public void Tick()
        {
            if (!Enabled) return;
            // Measuring happens only while the cursor's ray from the top-down camera hits the
            // given layer mask; otherwise the frame is skipped without hiding anything.
            if (!Physics.Raycast(cameraSystem.TopdownCamera.Camera.ScreenPointToRay
                (Input.mousePosition), Mathf.Infinity, 2048)) return;

            if (MeasureFromPosition != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    Ray ray = new Ray();
                    GetRayFromPosition(ref ray, (Vector3)MeasureFromPosition, i);
                    CastRay(ray, i);
                }
            }
            else if (PlacingObject != null)
            {
                // Cast rays to get the distance of objects to be placed and
                // put floating text there
                for (int i = 0; i < 4; i++)
                {
                    Ray ray = new Ray();
                    GetRayFromObject(ref ray, PlacingObject, i);
                    CastRay(ray, i);
                }
            }
            else
            {
                foreach (var lr in lines)
                {
                    lr.enabled = false;
                }
                foreach (var go in tooltips)
                {
                    go.SetActive(false);
                }
            }
        }

        private void GetRayFromObject(ref Ray ray, GameObject go, int i)
        {
            // Offsets use the first child collider's world-space bounds, so measuring starts at
            // the bounding-box face rather than the pivot: with extents.x of 0.5 the -X ray starts
            // 0.5 units left of the object's position.
            var collider = go.GetComponentInChildren<Collider>();

            // Slot indices map to directions: 0 is -X, 1 is +Z, 2 is +X and 3 is -Z, the same
            // order GetRayFromPosition uses.
            switch (i)
            {
                case 0: // Up
                    ray.direction = Vector3.left;
                    ray.origin = go.transform.position + Vector3.left * collider.bounds.extents.x;
                    break;
                case 1: // Left
                    ray.direction = Vector3.forward;
                    ray.origin = go.transform.position + Vector3.forward * collider.bounds.extents.z;
                    break;
                case 2: // Right
                    ray.direction = Vector3.right;
                    ray.origin = go.transform.position + Vector3.right * collider.bounds.extents.x;
                    break;
                case 3: // Down
                    ray.direction = Vector3.back;
                    ray.origin = go.transform.position + Vector3.back * collider.bounds.extents.z;
                    break;
            }
        }

        private void GetRayFromPosition(ref Ray ray, Vector3 position, int i)
        {
            // Unlike GetRayFromObject, all four rays share the given point as their origin.
            ray.origin = position;
            switch (i)
            {
                case 0: // Up
                    ray.direction = Vector3.left;
                    break;
                case 1: // Left
                    ray.direction = Vector3.forward;
                    break;
                case 2: // Right
                    ray.direction = Vector3.right;
                    break;
                case 3: // Down
                    ray.direction = Vector3.back;
                    break;
            }
        }

        private void CastRay(Ray ray, int i)
        {
            // Only cast with the walls
            if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity,
                8192))
            {
                if (hit.collider)
                {
                    var lineRenderer = lines[i];
                    lineRenderer.enabled = true;
                    // Both ends are raised by 0.1 on Y so the line sits slightly above the height
                    // the ray travelled at.
                    lineRenderer.SetPosition(0, ray.origin +
                    new Vector3(0, 0.1f, 0));
                    lineRenderer.SetPosition(1, hit.point +
                    new Vector3(0, 0.1f, 0));

                    var tooltip = tooltips[i];
                    tooltip.SetActive(true);
                    // The label goes to the screen position of the ray's midpoint; this requires
                    // tooltips to already hold entry i, which is filled only by
                    // OnDialogSystemRegistered.
                    tooltip.transform.position = cameraSystem.TopdownCamera.Camera
                    .WorldToScreenPoint((ray.origin + hit.point) / 2);
                    // A very close object will position tooltip inside it, so offset
                    if (Vector3.Distance(ray.origin, hit.point) < 3)
                    {
                        // The offset is in screen pixels along the ray's X/Z direction: for a +X
                        // ray the label shifts 20 px right, for a -Z ray 20 px down.
                        tooltip.transform.position +=
                            new Vector3(ray.direction.x * 20, ray.direction.z * 20, 0);
                    }
                    // Shows the world distance with two decimals, for example 1.5 becomes "1.50".
                    tooltip.GetComponentInChildren<TMP_Text>().text =
                        ((hit.point - ray.origin).magnitude).ToString("0.00");
                }
            }
            else
            {
                // A miss hides only this slot, so the other directions can still show.
                lines[i].enabled = false;
                tooltips[i].SetActive(false);
            }
        }
    }
}
