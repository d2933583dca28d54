/*
 * Provides a point-to-point distance tool and keeps track of the measurement lines placed in the
 * scene. A preview line, kept across scene loads, follows the cursor while M is held, or in a
 * click mode started by setting IsSelected. In that mode, the second left click turns the preview
 * into a permanent line with a label and an undo step. Permanent lines get a baked trigger
 * collider on the UI layer, so releasing the left button over one selects it and tints it green.
 * Delete removes the selected line. Tick handles the M key first, then the click mode, then line
 * selection.
 */
using Plugins.Spaghetti.GalreVik.Cameras;
using BrineLin.Exporters;
using Infrastructure.Layers;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Tooltips;
using Plugins.Spaghetti.GalreVik.UI.Systems;
using Plugins.Spaghetti.GalreVik.Util.Coloring;
using Plugins.Spaghetti.GalreVik.Util.SmartKeys;
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using Zenject;

namespace Manager
{
	public class MeasurementManager : ITickable
	{
		
		private CameraSystem cameraSystem;

		/// <summary>
		/// dist holds the last measured distance, and start holds the raised anchor point, which
		/// stays null until a raycast hits.
		/// </summary>
		private float dist = 0;
		private Vector3? start = null;

		private LineRenderer lineRenderer;
		/// <summary>
		/// The currently highlighted placed line, or null when none is selected.
		/// </summary>
		public LineRenderer selectedLine;

		private NotificationSystem notificationSystem;
		private UIInteractingSystem uiInteractingSystem;
		private Material lineRendererMaterial;
		
		private LabelManager labelManager;
		private DoUndoManager doUndoManager;
		private SelectionManager selectionManager;
		/// <summary>
		/// Left clicks counted in click mode: 0 means the anchor follows the cursor, 1 means the
		/// anchor is fixed and the end follows, and 2 commits the line.
		/// </summary>
		private int clicks;
		public bool IsSelected { get; set; }
		
		/// <summary>
		/// Every permanent line created by either CreateLine overload, until it is destroyed.
		/// </summary>
		public List<LineRenderer>  SerializedLines {get; private set;} = new List<LineRenderer>();

		[Inject]
		MeasurementManager(CameraSystem cameraSystem, [Inject(Id ="LineRenderererMaterialGreyID")] Material lineRendererMaterial, NotificationSystem notificationSys, UIInteractingSystem uiInteractingSys, LabelManager labelManager, DoUndoManager doUndoManager, SelectionManager selectionManager)
		{
			this.cameraSystem = cameraSystem;
			this.notificationSystem = notificationSys;
			this.uiInteractingSystem = uiInteractingSys;
			this.lineRendererMaterial = lineRendererMaterial;
			this.labelManager = labelManager;
			this.doUndoManager = doUndoManager;
			this.selectionManager = selectionManager;
			
			// The single preview line stays disabled until UpdatePosition first draws it, and
			// DontDestroyOnLoad keeps it across scene loads.
			GameObject lrGameObject = new GameObject("MeasurementLineRenderer");
			lineRenderer = lrGameObject.AddComponent<LineRenderer>();
			SetLineRendererProperties(lineRenderer);
			lineRenderer.enabled = false;

			UnityEngine.Object.DontDestroyOnLoad(lrGameObject);
		}

		void SetLineRendererProperties(LineRenderer lineRenderer)
		{
			lineRenderer.useWorldSpace = true;
			lineRenderer.material = lineRendererMaterial;
			lineRenderer.alignment = LineAlignment.View;
			lineRenderer.startWidth = 0.1f;
			lineRenderer.endWidth = 0.1f;
			lineRenderer.startColor = Colors.AliceBlue;
			lineRenderer.endColor = Colors.AliceBlue;
		}
		
		/// <summary>
		/// Bakes the line's current shape into a mesh and uses it as a trigger collider, so
		/// raycasts can hit the line. Positions must be set before this is called.
		/// </summary>
		private void AddMesh(LineRenderer lineRenderer)
		{
			Mesh m = new Mesh();
			lineRenderer.BakeMesh(m, false);
			MeshCollider meshCollider = lineRenderer.gameObject.AddComponent<MeshCollider>();
			meshCollider.sharedMesh = m;
			meshCollider.isTrigger = true;
			MeshFilter meshFilter = lineRenderer.gameObject.AddComponent<MeshFilter>();
			meshFilter.mesh = m;
		}

		/// <summary>
		/// Copies the preview's two points into a permanent line and labels it at the midpoint
		/// between start and the raised end. With start (0,0.1,0) and preview end (2,0.1,0),
		/// endPoint is (2,0.2,0) and the label sits at (1,0.15,0). It relies on start and the
		/// preview having been set.
		/// </summary>
		public Tuple<LineRenderer, Label> CreateLine()
		{
			GameObject lrGameObject = new GameObject("MeasurementLineRenderer");
			LineRenderer newLineRenderer = lrGameObject.AddComponent<LineRenderer>();
			SetLineRendererProperties(newLineRenderer);
			lrGameObject.AddComponent<BrineLinExportMarker>();
			lrGameObject.layer = LayerMask.NameToLayer("UI");
			Vector3[] positions = new Vector3[lineRenderer.positionCount];
			lineRenderer.GetPositions(positions);
			newLineRenderer.SetPositions(positions);
			SerializedLines.Add(newLineRenderer);
			Vector3 offset = new Vector3(0, 0.1f, 0);
			Vector3 endPoint = positions[1] + offset;
			AddMesh(newLineRenderer);
			Label label = labelManager.CreateLabel(dist.ToString("0.##"), (start.Value + endPoint)/2f);
			doUndoManager.Push();
			
			return new Tuple<LineRenderer, Label>(newLineRenderer, label);
		}
		
		/// <summary>
		/// Builds a line from given endpoints without a label or undo step. Only the end is raised
		/// by 0.1; the start is used as given.
		/// </summary>
		public LineRenderer CreateLine(Vector3 start, Vector3 end)
		{
			GameObject lrGameObject = new GameObject("MeasurementLineRenderer");
			LineRenderer newLineRenderer = lrGameObject.AddComponent<LineRenderer>();
			SetLineRendererProperties(newLineRenderer);
			lrGameObject.AddComponent<BrineLinExportMarker>();
			lrGameObject.layer = LayerMask.NameToLayer("UI");
			Vector3 offset = new Vector3(0, 0.1f, 0);
			Vector3[] positions = new[] {start, end+offset};
			newLineRenderer.SetPositions(positions);
			SerializedLines.Add(newLineRenderer);
			AddMesh(newLineRenderer);
			return newLineRenderer;
		}
		
		/// <summary>
		/// selectedLine may still point at the destroyed line; once Unity finishes the destroy, it
		/// tests as false.
		/// </summary>
		void DestroyLine(LineRenderer line)
		{
			UnityEngine.Object.Destroy(line.gameObject);
			SerializedLines.Remove(line);
		}
		
		public void DestroyAllLines()
		{
			foreach (var line in SerializedLines)
			{
				UnityEngine.Object.Destroy(line.gameObject);
			}
			SerializedLines.Clear();
		}

		public void Tick()
		{
			// M pressed starts a measurement, M released hides it, and M held updates it. Because
			// of the else-if chain, Delete is checked only in frames with no M event.
			if(Input.GetKeyDown(KeyCode.M) && !uiInteractingSystem.IsInteracting &&
			   !labelManager.IsTyping()) {
				ShowMeasurement();
			}
			else if(Input.GetKeyUp(KeyCode.M)) {
				HideMeasurement();
			}
			else if(Input.GetKey(KeyCode.M) && !uiInteractingSystem.IsInteracting &&
			        !labelManager.IsTyping()) {
				UpdatePosition();
			}
			else if(SmartKeys.GetUp.Delete && !uiInteractingSystem.IsInteracting && !labelManager.IsTyping() &&
			        selectedLine)
			{
				DestroyLine(selectedLine);
			}

			// Click mode runs each frame while IsSelected is true, regardless of the M key.
			if (IsSelected)
			{
				if(clicks == 0)
				{
					ShowMeasurement();
				}
				else if (clicks==1)
				{
					UpdatePosition(Input.GetKey(KeyCode.LeftShift));
				}
				else if(clicks == 2)
				{
					HideMeasurement();
					CreateLine();
					IsSelected = false;
					labelManager.cursorSystem.ShowDefaultCursor();
					clicks = 0;
				}

			
				// Clicks are counted after the phase check, so a click takes effect on the next
				// frame.
				if (Input.GetMouseButtonDown(0))
				{
					clicks++;
				}
				else if(Input.GetMouseButtonDown(1))
				{
					IsSelected = false;
					HideMeasurement();
					clicks = 0;
				}
			}
			
			// Selection runs on every left-button release. A hit on a UI-layer object that is not
			// a placed line leaves the current selection unchanged.
			if(Input.GetMouseButtonUp(0))
			{
				// With a visible cursor, the camera under the mouse is used; otherwise the avatar
				// camera and its screen centre are used.
				var camera = Cursor.visible ? cameraSystem.GetCameraByMousePosition() : cameraSystem.AvatarCamera;
				var layerMask = new Mask(new int[] { LayerMask.NameToLayer("UI") });
				
				if (Physics.Raycast(camera.Camera.ScreenPointToRay(GetCursorPosition()), out var hit, Mathf.Infinity, (int) layerMask)) {
					foreach (var line in SerializedLines)
					{
						if (hit.transform == line.transform)
						{
							SelectLine(line);
							selectionManager.DeselectAll();
						}
					}
				}
				else
				{
					if (selectedLine)
					{
						selectedLine.material = lineRendererMaterial;
						selectedLine = null;
					}
				}
			}
		}

		/// <summary>
		/// The previously selected line gets the shared grey material back. The new selection gets
		/// its own copy of that material, tinted green.
		/// </summary>
		private void SelectLine(LineRenderer line)
		{
			if (selectedLine)
			{
				selectedLine.material = lineRendererMaterial;
			}
			
			Material material = new Material(lineRendererMaterial.shader);
			material.CopyPropertiesFromMaterial(lineRendererMaterial);
			material.color = Color.green;
			line.material = material;
			selectedLine = line;
		}
		
		void ShowMeasurement()
		{
			var cam = Cursor.visible ? cameraSystem.GetCameraByMousePosition() : cameraSystem.AvatarCamera;
			
			if(cam == null) {
				Debug.LogError("Unable to show measurement because Camera is null");
				return;
			}

			
			
			// start is reset only on a hit; on a miss, the previous anchor stays.
			if(Physics.Raycast(cam.Camera.ScreenPointToRay(GetCursorPosition()), out RaycastHit hit, float.MaxValue, (int)Measureable)) {
				
				start = hit.point + new Vector3(0, 0.1f, 0);
			}

			dist = 0;

			tooltip = notificationSystem.CreateTooltip("0 m", GetCursorPosition());
			
		}

		void UpdatePosition(bool lockOnAxis = false)
		{
			var cam = Cursor.visible ? cameraSystem.GetCameraByMousePosition() : cameraSystem.AvatarCamera;
			
			if(cam == null) {
				return;
			}

			if(!Physics.Raycast(cam.Camera.ScreenPointToRay(GetCursorPosition()), out RaycastHit hit, float.MaxValue, (int)Measureable)) {
				return;
			}

			Debug.Log("Hit  " + hit.transform.gameObject.name + " at " + hit.point.ToString());

			// If ShowMeasurement missed, the first hit here becomes the anchor and nothing is
			// drawn that frame.
			if(start == null) {
				start = hit.point + new Vector3(0, 0.1f, 0);

				return;
			}

			// Distance runs from the raised anchor to the unraised hit point, so it includes the
			// 0.1 vertical offset.
			dist = Vector3.Distance(start.Value, hit.point);
			notificationSystem.CreateTooltip(dist.ToString("0.##") + " m", GetCursorPosition());
			
			if(lineRenderer != null) {
				if(!lineRenderer.enabled) {
					lineRenderer.enabled = true;
				}
				
				Vector3 end = hit.point;
				// With Left Shift in click mode, the end is moved onto a world axis and keeps the
				// same length, and its height is set to the anchor's. From start (0,0,0) to hit
				// (3,0,1), x dominates, so the end becomes (3.16,0,0). Otherwise the z branch
				// snaps the end forward or back.
				if (lockOnAxis)
				{
					var diff = end - start.Value;
					var direction = diff.normalized;
					var diffMagnitude = diff.magnitude;
					if (Mathf.Abs(direction.x) > Mathf.Abs(direction.z))
					{
						Vector3 axis = direction.x > 0 ? Vector3.right : Vector3.left;
						end = start.Value + (axis * diffMagnitude);
					}
					//Side
					else if (Mathf.Abs(direction.z) - 1 < 0.01f)
					{
						Vector3 axis = direction.z > 0 ? Vector3.forward : Vector3.back;
						end = start.Value + (axis * diffMagnitude);
					}
				}
				
				lineRenderer.SetPositions(new Vector3[] {
					start.Value,
					end + new Vector3(0, 0.1f, 0)
				});
			} 
			else {
				Debug.Log("Warning: Line Renderer was null. Can't draw measurement tool.");
			}
		}

		/// <summary>
		/// Screen position for raycasts: the mouse when the cursor is visible, otherwise the avatar
		/// camera's pixel centre.
		/// </summary>
		Vector2 GetCursorPosition()
		{
			if(Cursor.visible) {
				return Input.mousePosition;
			}
			else {
				return cameraSystem.AvatarCamera.PixelCenter;
			}
		}

		/// <summary>
		/// Hiding keeps start and the tooltip reference; the next ShowMeasurement re-anchors if its
		/// raycast hits.
		/// </summary>
		void HideMeasurement()
		{
			if(tooltip != null) {
				tooltip.Hide();
			}
			if(lineRenderer != null) {
				lineRenderer.enabled = false;
			}
		}

		[System.Diagnostics.Conditional("DEBUG_MEASUREMENTMANAGER")]
		private static void Log(string msg)
		{
		}
		
		/// <summary>
		/// Measurement raycasts hit only the Measureable and Default layers.
		/// </summary>
		private static readonly Mask Measureable = new Mask(new int[] 
										    { 
											    (int) Layer.Measureable,
											    (int) Layer.Default
										    });
		private Tooltip tooltip;
	}
}
