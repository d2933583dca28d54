using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using GalreVik.Main.Spaghetti.Regioninfo;
using Plugins.GalreVik.BoxImporter;
using UnityEngine;
using UnityEngine.Serialization;

namespace Plugins.GalreVik.BoxImporter.BoxRooms
{
    public class BoxRoom : MonoBehaviour
    {
        //Scene fields. This object represents a BoxRoom in a scene
        public GameObject WallParent;
        public GameObject CeilingParent;
        public GameObject FloorParent;
        public BoxIcons BoxIcons;

        [FormerlySerializedAs("box")]
        public Box Box;
        
        [Header("DEV ONLY SETTINGS")] 
        [Tooltip("commands: NEWSHADER='BOOLVALUE'")]
        public string CommandStringUpdate = "";

        public RegionInfo RegionInfo;
        public Transform SpawnPoint;
        public Transform CenterOfRoom;

        public void UpdateTextureOffsets()
        {
            var roomData = JsonUtility.FromJson<RoomData>(Box.Json);
            //Iterate over wall children of prefab
            foreach (WallInfo wallData in roomData.WallInfos)
            {
                foreach (Transform wallTransf in WallParent.GetComponentsInChildren<Transform>())
                {
                    //The order of the generated children are not guaranteed to be the same. Find the wall script attached to it
                    if (!Regex.IsMatch(wallTransf.name, @"(?<!\d)" + Regex.Escape(wallData.WallID.ToString()) + @"(?!\d)"))
                    {
                        continue;
                    }
                    wallData.TextureOffset = wallTransf.GetComponent<Renderer>().material.mainTextureOffset;
                }
            }


            //Iterate over floor children of prefab

            List<Transform> floorChildren = FloorParent.GetComponentsInChildren<Transform>().Where(x => x.GetComponent<Renderer>() != null).ToList();
            floorChildren.AddRange(CeilingParent.GetComponentsInChildren<Transform>().Where(x => (x.GetComponent<Renderer>() != null)).ToArray());
            
            //Floors come before ceilings in floorChildren, so the infos are taken in the same order
            List<FloorInfo> floorInfos = roomData.FloorInfos.OrderBy(x => x.IsCeiling).ToList();
            for (var i = 0; i < floorInfos.Count && i < floorChildren.Count; i++)
            {
                //The order of the generated children are not guaranteed to be the same. Find the matching floor script attached to it
                if (floorChildren[i].gameObject.layer == 0xB)
                {
                    floorInfos[i].TextureOffset = floorChildren[i].GetComponent<Renderer>().material.mainTextureOffset;
                    continue;
                }
                
                if (floorChildren[i].gameObject.layer == 8)
                {
                    floorInfos[i].TextureOffset = floorChildren[i].GetComponent<Renderer>().material.mainTextureOffset;
                }
            }

            if (CommandStringUpdate.Equals("NEWSHADER=FALSE"))
            {
                roomData.Is2020Shader = false;
            }
            else
            {
                roomData.Is2020Shader = true; //Enabled by default 
            }

            CommandStringUpdate = ""; //Remove command after reading it

            Box.Json = JsonUtility.ToJson(roomData);
        }

        public void UpdateRegion(RegionInfo regionInfo)
        {
            RegionInfo = regionInfo;
            var roomData = JsonUtility.FromJson<RoomData>(Box.Json);
            roomData.RoomRegion = RegionInfo.Region.ToString();
            Box.Json = JsonUtility.ToJson(roomData);
        }
        
        [Conditional("DEBUG_BOXROOM")]
        static void Log(string msg)
        {
        }
    }
}
