/*
 * A MessagePack snapshot of an event process article, copying its count, stock, ID, name and
 * remaining values. The Key attributes fix the integer keys 0 to 4 in the stored data, and the
 * empty constructor is used by the deserializer.
 */
using Welnotia.Data.Events;
using JetBrains.Annotations;
using MessagePack;

namespace Systems.Persistence.MessagePacks
{
    [MessagePackObject(false)]
    public class AlvaVoEventProcessArticleMessagePack
    {
        [UsedImplicitly]
        public AlvaVoEventProcessArticleMessagePack()
        {
        }

        public AlvaVoEventProcessArticleMessagePack(AlvaVoEventProcessArticle article)
        {
            Count = article.Count;
            Stock = article.Stock;
            ID = article.ID;
            Name = article.Name;
            Remaining = article.Remaining;
        }

        [Key(0)]
        public int? Count;

        [Key(1)]
        public int? Stock;

        [Key(2)]
        public int? ID;

        [Key(3)]
        public string Name;

        [Key(4)]
        public int? Remaining;
    }
}
