/*
 * Builds a typed stock entry from a BpStockArticle. Stock, ID and remaining are parsed as
 * integers, the net price as a float, and the name is copied. A field that fails to parse is
 * logged and left null, so one bad value does not block the others.
 */
using Plugins.Spaghetti.GalreVik.BpConnect.Config;
using System;
using System.Globalization;
using UnityEngine;

namespace Welnotia.Data.Stock
{
    public class AlvaVoStockArticle
    {
        public int? Stock;
        public int? ID;
        public string Name;
        public int? Remaining;
        public float? PriceNet;

        /// <summary>
        /// Flag left for callers to set; this class never reads it.
        /// </summary>
        public bool OutOfDate { get; set; }

        #region initialization
        public AlvaVoStockArticle(Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock.BpStockArticle bpStockArticle)
        {
            if (!Int32.TryParse(bpStockArticle.Stock, out int vStock))
            {
                Debug.LogError("Failed to int.Parse bpStockArticle.Stock:" + bpStockArticle.Stock);
                Stock = null;
            }
            else
            {
                Stock = vStock;
            }

            if (!Int32.TryParse(bpStockArticle.ID, out int vId))
            {
                Debug.LogError("Failed to int.Parse bpStockArticle.ID:" + bpStockArticle.ID);
                ID = null;
            }
            else
            {
                ID = vId;
            }

            if (string.IsNullOrEmpty(Name = bpStockArticle.Name))
            {
                Debug.LogError("bpStockArticle.Name  IsNullOrEmpty");
            }

            if (!Int32.TryParse(bpStockArticle.Remaining, out int vRemaining))
            {
                Debug.LogError("Failed to int.Parse bpStockArticle.Remaining:" + bpStockArticle.Remaining);
                Remaining = null;
            }
            else
            {
                Remaining = vRemaining;
            }

            // Commas become dots before an invariant-culture parse, so "12,50" and "12.50" both
            // give 12.5. A string with both separators, such as "1.234,50", becomes "1.234.50" and
            // fails. A null price reaches TryParse as null and fails too.
            if (!float.TryParse(bpStockArticle.PriceNet?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float vPriceNet))
            {
                Debug.LogError("Failed to int.Parse bpStockArticle.PriceNet:" + bpStockArticle.PriceNet);
                PriceNet = null;
            }
            else
            {
                PriceNet = vPriceNet;
            }
        }
        #endregion

        public override string ToString()
        {
            return (ID != null ? ID.ToString() : "<ID>") + ","
                + Name + ","
                + (Remaining != null ? Remaining.ToString() : "<Remaining>")
                + (Stock != null ? Stock.ToString() : "<Stock>");
        }
    }
}
