/*
 * Keeps a registry of AvatarController instances and drives their highlight state. Callers
 * register and deregister avatars. A hit transform is highlighted only if it carries an
 * AvatarController. DeactivateAllHighlights clears every registered avatar. Inject must run before
 * ParentCharacterToAvatar, which reads the injected AvatarSystem.
 */
using System.Collections.Generic;
using Infrastructure.ReactiveBindings;
using Systems;
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Linq;
using System.Diagnostics;



public class AvatarManager
{

    AvatarSystem avatarSystem;
    public int CharacterIndex = 0;

    [Zenject.Inject]
    public void Inject(AvatarSystem avatarSystem)
    {
        this.avatarSystem = avatarSystem;
    }

    GameObject localPlayerGO;

    public void DeactivateAllHighlights()
    {
        foreach (AvatarController ac in AllAvatars)
        {
            // Every registered avatar is set to false whatever its current state, whereas
            // HighlightHitAvatar writes only when the value is not already true.
            ac.IsHighlighted.SetValueAndForceNotify(false);   
        }
    }

    public void HighlightHitAvatar(Transform hitAvatar)
    {
        var ac = hitAvatar.GetComponent<AvatarController>();
        if (ac == null)
            return;

        if (!ac.IsHighlighted.Value){

            ac.IsHighlighted.SetValueAndForceNotify(true);
        }

        

    }

    //Avatar Registry
    public List<AvatarController> AllAvatars = new List<AvatarController>();
    public void RegisterAvatar(AvatarController ac){
        // Contains keeps each avatar in the list at most once, so repeated registration is
        // harmless.
        if(!AllAvatars.Contains(ac))
        AllAvatars.Add(ac);
    }

    public void DeregisterAvatar(AvatarController ac){
        if(AllAvatars.Contains(ac))
        AllAvatars.Remove(ac);
    }

    public void ParentCharacterToAvatar(GameObject character)
    {
        character.transform.parent = avatarSystem.Avatar.transform;
        // The character sits 0.18 units above the avatar's origin, measured in the avatar's local
        // space.
        character.transform.localPosition = new Vector3(0,0.18f,0);
    }

    [System.Diagnostics.Conditional("DEBUG_AVATARMANAGER")]
    static void Log(string msg) { }
    
}
