/*
 * A trigger volume that acts when an object tagged Player enters. It switches its linked area's
 * registered renderers and lights on if type is SwitchType.On and off for any other value. It does
 * nothing when no area is linked.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;
using Zenject;
using Main.Galmeno.Application;
using Main.Galmeno.Application.Model.Behaviour;
using UnityEngine.EventSystems;
using Systems;
using System;
using System.Xml.Serialization;

public class EnablerTrigger : MonoBehaviour
{
    public SwitchType type;
    public EnablerZoneArea LinkedArea;

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.transform.tag.Equals("Player"))
        {
            if(LinkedArea != null)
            {
                if (type == SwitchType.On)
                {
                    LinkedArea.EnableAllInArea();
                }
                else
                {
                    LinkedArea.DisableAllInArea();
                }
            }
        }
    }
}
