/*
 * Displays one article row and derives its display from four counts, where -1 means unknown.
 * Required decides whether the owning list keeps the row.
 */
using Plugins.Spaghetti.GalreVik.Util.Coloring;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;

namespace UI.Export
{
    public class BpArticleListItemUI : MonoBehaviour
    {
        public Text ArticleName;
        public Text ArticleCurrCount;
        public Text ArticleMaxCountEvent;

        [FormerlySerializedAs("BGR")] public Image Background;

        [HideInInspector] public string ItemName;
        [HideInInspector] public int ItemID;

        [HideInInspector] public int Placed = -1;
        [HideInInspector] public int Booked = -1;
        [HideInInspector] public int Remaining = -1;
        [HideInInspector] public int Stock = -1;

        [HideInInspector] public Color OrigBgrListImgCol;

        /// <summary>
        /// Booked 0 and Placed 0 both fail this check, so the owning list removes the row.
        /// </summary>
        public bool Required => Placed > 0 || Booked > 0;

        public void UpdateTextAndColor()
        {
            ArticleName.text = ItemName ?? "Artikel";
            // Unknown values show as 0. For example, Placed -1 and Booked 4 give "0/4".
            ArticleCurrCount.text = Mathf.Max(0, Placed) + "/" + (Booked < 0 ? "0" : Booked.ToString());
            ArticleMaxCountEvent.text = Remaining < 0 ? "?" : Remaining.ToString();
            
            AdjustColorLevelsForListCounts(Placed, Booked, Remaining, Stock);
        }

        private void AdjustColorLevelsForListCounts(int placed, int booked, int remaining, int stock)
        {
            // An unknown count takes precedence. Otherwise placing more than remaining or in stock
            // shows red, and placed equal to booked shows the completion colour.
            if (booked < 0 || remaining < 0 || stock < 0)
            {
                Background.color = new Color(0.8431373f, 0.7803922f, 0.4235294f, 1f);
            }
            else if (placed > remaining || placed > stock)
            {
                Background.color = Colors.IndianRed;
            } else if (placed == booked)
            {
                Background.color = new Color(0.1647059f, 0.7921569f, 0.5450981f, 1f);
            }
            else
            {
                Background.color = OrigBgrListImgCol;
            }

            // Every colour other than the neutral one is faded to 80% alpha.
            if (Background.color != OrigBgrListImgCol)
            {
                Background.color = new Color(Background.color.r, Background.color.g, Background.color.b, Background.color.a * .8f);
            }
        }
        
        public class Factory : Factory<BpArticleListItemUI>
        {
        }
    }
}
