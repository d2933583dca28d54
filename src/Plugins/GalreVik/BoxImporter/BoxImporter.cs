using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Infrastructure.Layers;
using Plugins.GalreVik.BoxImporter.BoxRooms;
using Plugins.GalreVik.Util.Rendering;
using Plugins.Spaghetti.GalreVik.Util.Serialization;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Plugins.GalreVik.BoxImporter
{
    /// <summary>
    /// Reads .box room files (a Box: the room's JSON and its textures, saved with the project's MessagePack format)
    /// and builds the room from them: a floor and ceiling from their outlines, a box for each wall.
    /// </summary>
    public class BoxImporter
    {
        private bool downScaleTextures;

        public void DownScaleTextures(bool downScale)
        {
            downScaleTextures = downScale;
        }

        public Box Import(string path)
        {
            try
            {
                var box = Serializer.Deserialize<Box>(File.ReadAllBytes(path));
                box.FileName = Path.GetFileName(path);
                box.Name = string.IsNullOrEmpty(box.Name) ? GetBoxNameFromFileName(box.FileName) : box.Name;
                return string.IsNullOrEmpty(box.Json) ? null : box;
            }
            catch (Exception e)
            {
                Debug.LogWarning($"[BoxImporter] {path} is not a box file: {e.Message}");
                return null;
            }
        }

        public static string GetBoxNameFromFileName(string fileName)
        {
            return string.IsNullOrEmpty(fileName) ? null : Path.GetFileNameWithoutExtension(fileName);
        }

        /// <summary>
        /// The county id that old box files carry in their file name (e.g. "Saal_D_NRW.box"), or null.
        /// </summary>
        public string CountyIDInFileName(string fileName)
        {
            var name = Path.GetFileNameWithoutExtension(fileName ?? "");
            return Enum.GetNames(typeof(ExposedRegionID)).OrderByDescending(id => id.Length)
                .FirstOrDefault(id => name.EndsWith("_" + id) || name == id);
        }

        public BoxRoom DeserializeBox(Box box)
        {
            var data = JsonUtility.FromJson<RoomData>(box.Json);
            var room = new GameObject(string.IsNullOrEmpty(data.RoomName) ? box.Name : data.RoomName).AddComponent<BoxRoom>();
            room.Box = box;
            room.FloorParent = Child(room.transform, "Floors");
            room.CeilingParent = Child(room.transform, "Ceilings");
            room.WallParent = Child(room.transform, "Walls");

            foreach (var floor in data.FloorInfos)
            {
                var go = GenerateMesh.NewMesh2D(floor.Vertices, floor.IsCeiling ? "Ceiling" : "Floor");
                go.transform.SetParent((floor.IsCeiling ? room.CeilingParent : room.FloorParent).transform, false);
                go.transform.localPosition = new Vector3(0, floor.Height, 0);
                go.layer = (int)(floor.IsCeiling ? Layer.Default : Layer.Placeable);
                go.GetComponent<MeshCollider>().sharedMesh = go.GetComponent<MeshFilter>().mesh;
                Paint(go, box, floor.HexForCol, floor.PathToTex);
            }

            var walls = new List<GameObject>();
            foreach (var wall in data.WallInfos)
            {
                var go = new GameObject("Wall" + wall.WallID);
                go.transform.SetParent(room.WallParent.transform, false);
                go.transform.localPosition = wall.Pos;
                go.transform.localRotation = wall.Rot;
                go.transform.localScale = wall.Scale;
                go.layer = (int)Layer.Obstacles;
                go.AddComponent<MeshFilter>();
                go.AddComponent<MeshRenderer>();
                go.AddComponent<BoxCollider>();
                Paint(go, box, wall.HexForCol, wall.PathToTex);
                walls.Add(go);
            }

            room.BoxIcons = new BoxIcons(walls);
            room.SpawnPoint = Child(room.transform, "SpawnPoint").transform;
            room.SpawnPoint.localPosition = data.StartPosPlayer;
            room.CenterOfRoom = room.SpawnPoint;
            return room;
        }

        private static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        private void Paint(GameObject go, Box box, string hexColor, string texturePath)
        {
            var material = go.GetComponent<MeshRenderer>().material;
            if (!string.IsNullOrEmpty(hexColor))
            {
                material.color = HexColorConverter.hexToColor(hexColor);
            }

            if (!string.IsNullOrEmpty(texturePath) && box.Textures.TryGetValue(Path.GetFileName(texturePath), out var file))
            {
                var texture = new Texture2D(2, 2);
                texture.LoadImage(file.Bytes);
                if (downScaleTextures)
                {
                    TextureUtil.SetMaxSize(texture, 1024);
                }

                material.mainTexture = texture;
            }
        }
    }
}
