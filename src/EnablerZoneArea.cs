using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Main.Galmeno.Application.Model.Behaviour;
using Systems;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

/// <summary>
/// Shows or hides the renderers and lights of layer 9 items inside this area, depending on whether
/// the player is inside.
/// </summary>
public class EnablerZoneArea : MonoBehaviour
{
    //Will look for triggers of linked Layoutzones to ensure that enabler lines are also enabled
    public bool UseLinkedTriggers;

    [SerializeField] List<Component> componentsInArea = new List<Component>();
    BoxCollider areaVolume;

    [SerializeField]
    bool currentlyShowing;

    AvatarSystem avatarSystem;
    [Inject]
    public void Inject(Manager.InstanceManager instanceManager, AvatarSystem avatarSystem, Manager.PresetImporter presetImporter)
    {
        this.avatarSystem = avatarSystem;

        //initial check after load -> disable all, if player not in area
        presetImporter.OnLoadingChange.Subscribe(CheckAfterFullPresetLoad).AddTo(this);
    }

    /// <summary>
    /// Goin Places api makes several callbacks while the scene is completed loaded, 
    /// so we wait until the load is finished to properly disable/enable components
    /// </summary>
    /// <param name="isStillLoadingPreset"></param>
    private void CheckAfterFullPresetLoad(bool isStillLoadingPreset)
    {
        // Intermediate loading callbacks are ignored; only the final one rebuilds the list.
        if (isStillLoadingPreset)
            return;

        // The list must be rebuilt before disabling, or stale components from a previous load
        // would be toggled.
        RefreshList();
        DisableAllInArea();

        // Everything is hidden first and then shown again only if the player is already inside.
        CheckByPlayerPos();
    }

    private async void DebugCheck()
    {
        var allItems = FindObjectsOfType<Item>();

        Debug.Log($"did we still have an item in the scene? -> {allItems.Count() > 0}");

    }

    private void CheckByPlayerPos()
    {
        if (PlayerInArea())
        {
            EnableAllInArea();
        }
        else
        {
            Debug.Log("sollte disablen für area:" + transform.name);
            DisableAllInArea();
        }
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.transform.tag.Equals("Player"))
        {
            EnableAllInArea();
        }
    }
    private void OnTriggerExit(Collider coll)
    {
        //If we don't use linked triggers it means the areas are not connected via lines from the Layout Tool 
        //at the areas connection points, so we need to use normal triggers to ensure that the area is disabled;
        //When we use linked triggers we ensure the correct enabling and disabling by checking these trigger later;
        if (!UseLinkedTriggers)
        {
            if (coll.transform.tag.Equals("Player"))
            {
                DisableAllInArea();
            }
        }
    }



    private void TryToRemove(Component comp)
    {
        if (componentsInArea.Contains(comp))
        {
            componentsInArea.Remove(comp);
        }
    }
    private void TryToRegister(Component comp)
    {
        if (!componentsInArea.Contains(comp))
        {
            componentsInArea.Add(comp);
        }
    }

    private void Awake()
    {
        areaVolume = GetComponent<BoxCollider>();
        // This needs a BoxCollider on the same object. It is forced to a trigger so the player
        // passes through and the trigger callbacks fire.
        areaVolume.isTrigger = true;

    }

    void RefreshList()
    {
        // Without a collider the existing list is kept as it is.
        if (areaVolume == null)
            return;

        // CheckAllRenderers and CheckAllLights add without a duplicate check, so clearing prevents
        // repeated entries after each load.
        componentsInArea.Clear();


        CheckAllRenderers();
        CheckAllLights();
    }

    void CheckAllLights()
    {
        var allLights = FindObjectsOfType<Light>();
        foreach (var light in allLights)
        {
            // Only the light's pivot is tested, against the parent transform and not against
            // areaVolume.
            if (ColliderContainsPoint(transform.parent, light.transform.position))
            {
                //if the light is in the selected area
                //Check if the light is part of an item, as we don't care for lights that are not in items
                //Assuming Item is the main script of all items, including all items with custom models and gui, shelfparts, servicecontainer, etc.
                if (light.gameObject.GetComponentInParent<Item>() != null)
                {
                    //Only lights of items on layer 9 are registered
                    if (light.gameObject.GetComponentInParent<Item>().gameObject.layer != 9)
                        continue;

                    componentsInArea.Add(light);
                }
            }

        }
    }

    void CheckAllRenderers()
    {
        var allRend = FindObjectsOfType<Renderer>();
        foreach (var rend in allRend)
        {
            // This is an exact type check, so only SpriteRenderer itself is excluded and its
            // subclasses are not.
            if (rend.GetType() != typeof(SpriteRenderer))
                if (ColliderContainsPoint(transform.parent, rend.transform.position))
                {
                    //if the renderer is in the selected area
                    //exclude static objects
                    if (rend.gameObject.isStatic == false)
                    {
                        //Check if the renderer is part of an item, as we don't care for renderers that are not in items
                        //Assuming Item is the main script of all items, including all items with custom models and gui, shelfparts, servicecontainer, etc.
                        if (rend.gameObject.GetComponentInParent<Item>() != null)
                        {
                            //Only renderers of items on layer 9 are registered
                            if (rend.gameObject.GetComponentInParent<Item>().gameObject.layer != 9)
                                continue;

                            componentsInArea.Add(rend);
                        }


                    }
                }
        }

    }

    bool ColliderContainsPoint(Transform ColliderTransform, Vector3 Point)
    {
        var newPoint = ColliderTransform.InverseTransformPoint(Point);

        // The point is inside when each local coordinate is strictly within ±0.5. For a parent at
        // the origin with scale (10,3,10), point (4,1,-4) maps to (0.4,0.33,-0.4) and is inside,
        // while (6,0,0) maps to x=0.6 and is outside.
        if (Mathf.Abs(newPoint.x) < 0.5f && Mathf.Abs(newPoint.y) < 0.5f && Mathf.Abs(newPoint.z) < 0.5f)
        {
            return true;
        }

        return false;
    }

    bool PlayerInArea()
    {
        if (areaVolume == null)
            return false;

        // This uses the collider's world-space axis-aligned bounds, which can differ from the
        // parent-cube test used when registering components.
        return areaVolume.bounds.Contains(avatarSystem.Avatar.transform.position);
    }
    public void EnableAllInArea()
    {
        foreach (var comp in componentsInArea)
        {
            // Destroyed components compare equal to null here and are skipped.
            if(comp == null)
            {
				continue;
			}
            // Only exact MeshRenderer and Light types are toggled. Other registered renderer types
            // only log this warning.
            if(comp.GetType() == typeof(MeshRenderer))
			{
				((MeshRenderer)comp).enabled = true;
            }
            else if(comp.GetType() == typeof(Light))
			{
				((Light)comp).enabled = true;
			}
            else
			{
				Debug.Log("[EnableZoneArea] Warning component found in registry was neither Renderer nor Light!");
			}
		}

        currentlyShowing = true;
    }
    public void DisableAllInArea()
    {
        foreach (var comp in componentsInArea)
        {
			if (comp == null)
			{
				continue;
			}

			if (comp.GetType() == typeof(MeshRenderer))
			{
				((MeshRenderer)comp).enabled = false;
			}
			else if (comp.GetType() == typeof(Light))
			{
				((Light)comp).enabled = false;
			}
			else
			{
				Debug.Log("[EnableZoneArea] Warning component found in registry was neither Renderer nor Light!");
			}
		}

        currentlyShowing = false;
    }
}
