using System.Collections.Generic;
using System.Linq;
using Welnotia.Data.Events;
using JetBrains.Annotations;
using MessagePack;
using Model.Behaviour;
using Model.Behaviour.Colorables;
using Plugins.GalreVik.BoxImporter.BoxRooms;
using Plugins.GalreVik.Scenes.Rooms;
using UI;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using Debug = UnityEngine.Debug;
using Item = Main.Galmeno.Application.Model.Behaviour.Item;

namespace Systems.Persistence.MessagePacks
{
    [MessagePackObject]
    public class Preset
    {
        [Key(0)] public string Name;
        [Key(1)] public string SceneFileName;
        [Key(2)] public string BoxFileName;
        [Key(3)] public List<ItemMessagePack> ItemInformation = new List<ItemMessagePack>();
        [Key(4)] public List<ColorableGroupMessagePack> ColorableInformation = new List<ColorableGroupMessagePack>();
        [Key(5)] public List<ToggleableLightGroupMessagePack> ToggleableLightInformation = new List<ToggleableLightGroupMessagePack>();
        [Key(6)] public List<MoveSliderWallMessagePack> MoveSliderWallInformation = new List<MoveSliderWallMessagePack>();
        [Key(7)] public AvatarMessagePack AvatarMessagePack;
        [Key(8)] public List<SerializeTransformMessagePack> SerializeTransformMessagePacks = new List<SerializeTransformMessagePack>();
        [Key(9)] public List<RotateableGroupMessagePack> RotateableInformation = new List<RotateableGroupMessagePack>();
        [Key(10)] public List<StreamViewerGroupMessagePack> StreamViewerInformation = new List<StreamViewerGroupMessagePack>();
        [Key(11)] public LightSetting LightSettingsInformation;
        [Key(12)] public List<BoothMessagePack> BoothInformation = new List<BoothMessagePack>();
        [Key(13)] public List<AlvaVoEventProcessArticleMessagePack> ArticleList = new List<AlvaVoEventProcessArticleMessagePack>();
        [Key(14)] public List<PortalGroupMessagePack> PortalList = new List<PortalGroupMessagePack>();
        [Key(15)] public List<ChromaGroupMessagePack> ChromaList = new List<ChromaGroupMessagePack>();
        [Key(16)] public List<PlaceholderGroupMessagePack> PlaceHolderList = new List<PlaceholderGroupMessagePack>();
        [Key(17)] public List<LabelMessagePack> LabelList = new List<LabelMessagePack>();
        [Key(18)] public List<LineMessagePack> LineList = new List<LineMessagePack>();
        [Key(19)] public List<TableGroupMessagePack> TableList = new List<TableGroupMessagePack>();
        [Key(20)] public List<TableSeatGroupMessagePack> TableSeatList = new List<TableSeatGroupMessagePack>();

        [IgnoreMember] public string RoomName => BoxFileName ?? SceneFileName;

        [UsedImplicitly]
        public Preset() { }

        public Preset(Preset preset)
        {
            this.Name = preset.Name;
            this.SceneFileName = preset.SceneFileName;
            this.BoxFileName = preset.BoxFileName;
            this.ItemInformation = preset.ItemInformation;
            this.ColorableInformation = preset.ColorableInformation;
            this.ToggleableLightInformation = preset.ToggleableLightInformation;
            this.MoveSliderWallInformation = preset.MoveSliderWallInformation;
            this.AvatarMessagePack = preset.AvatarMessagePack;
            this.SerializeTransformMessagePacks = preset.SerializeTransformMessagePacks;
            this.RotateableInformation = preset.RotateableInformation;
            this.StreamViewerInformation = preset.StreamViewerInformation;
            this.LightSettingsInformation = preset.LightSettingsInformation;
            this.BoothInformation = preset.BoothInformation;
            this.ArticleList = preset.ArticleList;
            this.PortalList = preset.PortalList;
            this.ChromaList = preset.ChromaList;
            this.PlaceHolderList = preset.PlaceHolderList;
            this.LabelList = preset.LabelList;
            this.LineList = preset.LineList;
            this.TableList = preset.TableList;
            this.TableSeatList = preset.TableSeatList;
        }

        private void Add(Item item)
        {
            this.ItemInformation.Add(new ItemMessagePack(item));
            if (item.GetComponentInChildren<Colorable>() != null)
            {
                this.ColorableInformation.Add(new ColorableGroupMessagePack(item));
            }

            if (item.GetComponentInChildren<Model.Behaviour.Rotateable>() != null)
            {
                this.RotateableInformation.Add(new RotateableGroupMessagePack(item));
            }

            if (item.GetComponentInChildren<StreamViewer>() != null)
            {
                this.StreamViewerInformation.Add(new StreamViewerGroupMessagePack(item));
            }

            if (item.GetComponentInChildren<ToggleableLight>() != null)
            {
                this.ToggleableLightInformation.Add(new ToggleableLightGroupMessagePack(item));
            }

            Booth booth = item.gameObject.GetComponentInChildren<Booth>();
            if (booth != null)
            {
                this.BoothInformation.Add(new BoothMessagePack(booth));
            }

            if (item.GetComponentInChildren<Portal>() != null)
            {
                this.PortalList.Add(new PortalGroupMessagePack(item));
            }

            if (item.GetComponentInChildren<Chroma>() != null)
            {
                this.ChromaList.Add(new ChromaGroupMessagePack(item));
            }

            if (item.GetComponentInChildren<Placeholder>() != null)
            {
                this.PlaceHolderList.Add(new PlaceholderGroupMessagePack(item));
            }

            if (item.GetComponentInChildren<Table>() != null)
            {
                this.TableList.Add(new TableGroupMessagePack(item));
            }
            if (item.GetComponentInChildren<TableSeat>() != null)
            {
                this.TableSeatList.Add(new TableSeatGroupMessagePack(item));
            }
        }

        private void Add(MoveSliderWall wall)
        {
            Debug.Log("adding wall to preset : " + wall.transform.name + " with activation: " + wall.gameObject.activeSelf);
            this.MoveSliderWallInformation.Add(new MoveSliderWallMessagePack(wall));
        }

        public void Add(IEnumerable<MoveSliderWall> walls)
        {
            foreach (MoveSliderWall wall in walls)
            {
                Add(wall);
            }
        }

        public void Add(IEnumerable<Booth> booths)
        {
            foreach (Booth booth in booths)
            {
                Add((Item)booth);
            }
        }

        public void Add(FirstPersonController avatar)
        {
            this.AvatarMessagePack = new AvatarMessagePack(avatar);
        }

        public void Add(IEnumerable<Item> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        public void Add(Room room)
        {
            if (room == null)
            {
                return;
            }

            BoxRoom boxRoom = room.GetComponent<BoxRoom>();
            if (boxRoom != null)
            {
                this.BoxFileName = boxRoom.Box.FileName;
                return;
            }

            SceneFileName = room.Identifier;
        }

        public void Add(LightSetting lightSetting)
        {
            LightSettingsInformation = lightSetting;
        }

        public void Add(IEnumerable<Label> labels)
        {
            foreach (var l in labels)
            {
                LabelList.Add(new LabelMessagePack(l));
            }
        }

        public void Add(IEnumerable<LineRenderer> lines)
        {
            foreach (var l in lines)
            {
                LineList.Add(new LineMessagePack(l));
            }
        }

        public bool IsOf(Room room)
        {
            BoxRoom box = room.GetComponent<BoxRoom>();
            if (box != null)
            {
                return !string.IsNullOrEmpty(this.BoxFileName) && this.BoxFileName.Equals(box.Box.FileName);
            }

            return !string.IsNullOrEmpty(this.SceneFileName) && this.SceneFileName.Equals(room.Identifier);
        }

        public override string ToString()
        {
            return $"{this.Name ?? "<Name>"},{this.BoxFileName ?? "<Box>"},{this.SceneFileName ?? "<Scene>"},{this.ItemInformation.Count} items";
        }

        private void Add(SerializeTransformMessagePack messagePack)
        {
            this.SerializeTransformMessagePacks.Add(messagePack);
        }

        public void Add(IEnumerable<SerializeTransformMessagePack> messagePacks)
        {
            foreach (var messagePack in messagePacks)
            {
                Add(messagePack);
            }
        }

        public void AddOrUpdate(AlvaVoEventProcessArticle article)
        {
            if (this.ArticleList == null)
                this.ArticleList = new List<AlvaVoEventProcessArticleMessagePack>();

            if (!this.ArticleList.Any(x => x.ID.Equals(article.ID)))
            {
                this.ArticleList.Add(new AlvaVoEventProcessArticleMessagePack(article));
            }
            else
            {
                this.ArticleList
                    .Where(a => a.ID.Equals(article.ID))
                    .ToList()
                    .ForEach(x =>
                    {
                        x.Count = article.Count;
                        x.Remaining = article.Remaining;
                        x.Stock = article.Stock;
                    });
            }
        }

        public void AddOrUpdate(IEnumerable<AlvaVoEventProcessArticle> articles)
        {
            foreach (var article in articles)
            {
               AddOrUpdate(article);
            }
        }

        public void Add(AlvaVoEventProcessArticleMessagePack article)
        {
            this.ArticleList.Add(article);
        }

        public void Add(IEnumerable<AlvaVoEventProcessArticleMessagePack> articles)
        {
            foreach (var article in articles)
            {
                Add(article);
            }
        }

        [System.Diagnostics.Conditional("DEBUG_PRESET")]
        private static void Log(string msg)
        {
        #if DEBUG_PRESET        
            Debug.Log("[Preset] "+msg);
        #endif
        }
    }
}
