/*
 * Serializable data types that describe a room file: floors, walls and objects, each with geometry
 * and texturing settings, gathered under RoomData. JsonUtility reads and writes them, so the
 * public field names are the file's keys, and a rename needs FormerlySerializedAs to keep old
 * files loading. RoomData's copy constructor clones floors and walls one level deep and resets
 * their texture offsets, while the object list stays shared with the source.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Serialization;

#pragma warning disable 0618 //Disable the warning about 'ObjectIno.parentID' since this part of code provides support for the old box files

namespace Plugins.GalreVik.BoxImporter.BoxRooms
{
    //THIS IS THE PART WHICH DEFINES HOW A BOX FILE LOOKS LIKE

    [Serializable]
    public class FloorInfo
    {
        public CustomMaterial CustomMaterial;
        public Vector2 TextureOffset;
        public float Height;
        public bool IsCeiling;

        public List<Vector3> Vertices = new List<Vector3>();

        //Texturing
        public Vector2 TexTilingValue;
        public string PathToTex, HexForCol;
        public float TextureRotation;
        public bool TextureModeSolo;
        public string TextureB64String;
    }

    [Serializable]
    public class ObjectInfo
    {
        //Texturing
        public string PathToTex, HexForCol;
        public string PathToObj, ObjectName;
        public int ID;
        public int ParentID;
        /// <summary>
        /// JsonUtility matches keys case-sensitively, so this field and ParentID are read and
        /// written under separate keys.
        /// </summary>
        [Obsolete("Replace with parentID and remove not accessed field. This will break support to old .json")]
        public int parentID;

        //Transformations
        public Vector3 Pos;
        public Quaternion Rot;
        public Vector3 Scale;

        //Texturing
        public Vector2 TexTilingValue;
        public Vector2 TextureOffset;
        public bool TextureModeSolo;
        public float TextureRotation;

        public CustomMaterial CustomMaterial;
        public string TextureB64String;
    }

    [Serializable]
    public class RoomData
    {
        public string RoomName = "";
        public string RoomRegion = "";
        public string VersionNo = "";

        public bool Is2020Shader;
        public int NumberOfFloors;
        public int NumberOfWalls;
        public int NumberOfItemsOverall;
        public int NumberOfObjects;
        public int GlobalScaleFactor;
        public Vector3 StartPosPlayer;

        public List<FloorInfo> FloorInfos = new List<FloorInfo>();
        public List<WallInfo> WallInfos = new List<WallInfo>();
        public List<ObjectInfo> ObjectInfos = new List<ObjectInfo>();

        public RoomData()
        {
        }

        /// <summary>
        /// Floor and wall entries are cloned memberwise, so their offsets can be zeroed without
        /// touching the source. Reference fields inside them, such as Vertices, CustomMaterial and
        /// props0 to props4, still point at the source's objects.
        /// </summary>
        public RoomData(RoomData copyData)
        {
            RoomName = copyData.RoomName;
            RoomRegion = copyData.RoomRegion;
            VersionNo = copyData.VersionNo;
            NumberOfWalls = copyData.NumberOfWalls;
            NumberOfFloors = copyData.NumberOfFloors;
            NumberOfItemsOverall = copyData.NumberOfItemsOverall;
            NumberOfObjects = copyData.NumberOfObjects;

            FloorInfos = copyData.FloorInfos.ConvertAll(f => ShallowCopy(f));
            WallInfos = copyData.WallInfos.ConvertAll(w => ShallowCopy(w));
            // This is the same list instance as the source's, so adding or editing objects through
            // either RoomData affects both.
            ObjectInfos = copyData.ObjectInfos;
            GlobalScaleFactor = copyData.GlobalScaleFactor;
            Is2020Shader = copyData.Is2020Shader;

            // Only the clones are reset: a source wall offset of (0.3, 0.5) stays as it is, while
            // the copy's becomes (0, 0).
            foreach (WallInfo t1 in WallInfos)
            {
                t1.TextureOffset = new Vector2(0f, 0f);
            }

            foreach (FloorInfo t in FloorInfos)
            {
                t.TextureOffset = new Vector2(0f, 0f);
            }
        }

        /// <summary>
        /// MemberwiseClone is protected on object, so it is invoked through reflection. The result
        /// is a new instance of the runtime type whose fields are copied by value, which means
        /// reference-typed fields are shared.
        /// </summary>
        private static T ShallowCopy<T>(T source) where T : class
        {
            return (T)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(source, null);
        }
    }

    [Serializable]
    public class MaterialProperties
    {
        public Texture2D Texture;
        /// <summary>
        /// Field defaults are a colour from the hex string, zero offset, a tiling of one, no
        /// rotation and solo texture mode on.
        /// </summary>
        public Color Col = HexColorConverter.hexToColor("FFFFFFFF");
        public Vector2 TextureOffset = Vector2.zero;
        public Vector2 TexTilingValue = Vector2.one;
        public float TextureRotation = 0.0f;

        public bool TextureModeSolo = true;
        public string PathToTex, TextureB64String;
        public CustomMaterial CustomMaterial;
    }

    [Serializable]
    public class WallInfo
    {
        [FormerlySerializedAs("wallID")]
        public int WallID;

        /// <summary>
        /// This is a separate field from WallID and is serialized under its own key.
        /// </summary>
        [Obsolete("Replace with WallID and remove the duplicate")]
        public int wallID;

        [FormerlySerializedAs("wallGrpID")]
        public int WallGrpID;

        public Vector3 Pos;
        public Quaternion Rot;
        public Vector3 Scale;
        public Vector2 TexTilingValue;
        public Vector2 TextureOffset;
        public bool TextureModeSolo;
        public float TextureRotation;

        //Texturing
        public string PathToTex, HexForCol;

        public CustomMaterial CustomMaterial;
        public string TextureB64String;

        //Individual texturing info for extrusions
        public MaterialProperties props0;
        public MaterialProperties props1;
        public MaterialProperties props2;
        public MaterialProperties props3;
        public MaterialProperties props4;

        /// <summary>
        /// Gives a one-line summary for logs that leaves out the offsets, the solo mode and the
        /// per-extrusion props.
        /// </summary>
        public override string ToString()
        {
            return $"WallID:{WallID}," +
                   $" WallGrpID:{WallGrpID}," +
                   " Tex:" + PathToTex + ", Color:" + HexForCol + ","
                   + $" Pos:{Pos}," +
                   $" Rot:{Rot}," +
                   $" Scale:{Scale}," +
                   $" Tiling:{TexTilingValue}," +
                   $" TexRot:{TextureRotation}," +
                   $" Material:{CustomMaterial}";
        }
    }
}
