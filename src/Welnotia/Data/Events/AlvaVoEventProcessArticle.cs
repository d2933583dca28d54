/*
 * Builds a typed version of one BpProcessArticle. Count, stock, ID and remaining are parsed from
 * strings, and each is set to null with a logged error when parsing fails; the name is copied as
 * given. AlvaVoEventProcess then drops records whose numbers came back null.
 */
using Welnotia.Data.Stock;
using Plugins.Spaghetti.GalreVik.BpConnect.Config;
using System;
using UnityEngine;

namespace Welnotia.Data.Events
{
    public class AlvaVoEventProcessArticle
    {
        public int? Count;
        public int? Stock;
        public int? ID;
        public string Name;
        public int? Remaining;

        #region initialization
        public AlvaVoEventProcessArticle(Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcessArticle bpProcessArticle)
        {
            if (!Int32.TryParse(bpProcessArticle.Count, out int vCount))
            {
                Debug.LogError("Failed to int.Parse bpProcessArticle.Count:" + bpProcessArticle.Count);
                Count = null;
            }
            else
            {
                Count = vCount;
            }

            if (!Int32.TryParse(bpProcessArticle.Stock, out int vStock))
            {
                Debug.LogError("Failed to int.Parse bpProcessArticle.Stock:" + bpProcessArticle.Stock);
                Stock = null;
            }
            else
            {
                Stock = vStock;
            }

            if (!Int32.TryParse(bpProcessArticle.ID, out int vId))
            {
                Debug.LogError("Failed to int.Parse bpProcessArticle.ID:" + bpProcessArticle.ID);
                ID = null;
            }
            else
            {
                ID = vId;
            }

            // Name is stored even when null or empty; the check only logs it.
            if (string.IsNullOrEmpty(Name = bpProcessArticle.Name))
            {
                Debug.LogError("bpProcessArticle.Name  IsNullOrEmpty");
            }

            if (!Int32.TryParse(bpProcessArticle.Remaining, out int vRemaining))
            {
                Debug.LogError("Failed to int.Parse bpProcessArticle.Remaining:" + bpProcessArticle.Remaining);
                Remaining = null;
            }
            else
            {
                Remaining = vRemaining;
            }
        }
        #endregion

        /// <summary>
        /// Joins ID, Name and Remaining with commas, but Remaining, Stock and Count follow one
        /// another with no separator. ID 7, name A, remaining 5, stock 10 and count 2 give
        /// "7,A,5102". Missing numbers show as placeholder tokens.
        /// </summary>
        public override string ToString()
        {
            return (ID != null ? ID.ToString() : "<ID>") + ","
                + Name + ","
                + (Remaining != null ? Remaining.ToString() : "<Remaining>")
                + (Stock != null ? Stock.ToString() : "<Stock>")
                + (Count != null ? Count.ToString() : "<Count>");
        }
    }
}
