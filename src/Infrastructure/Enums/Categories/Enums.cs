/*
 * Extension methods that turn Category and Subcategory values into German display labels for the
 * UI. Each method maps enum members through a switch and throws ArgumentOutOfRangeException for
 * any value without a case, so every new enum member needs a label added here too.
 */
using System;

namespace Infrastructure.Enums.Categories
{
    public static class Enums
    {
        /// <summary>
        /// Hidden maps to the literal English word rather than a German label. An undefined numeric
        /// value, such as one cast from 5, reaches the default branch.
        /// </summary>
        public static string ToStringUI(this Category category)
        {
            switch (category)
            {
                case Category.Furniture:
                    return "Mobiliar";
                case Category.Technology:
                    return "Technik";
                case Category.Other:
                    return "Sonstiges";
                case Category.Catering:
                    return "Gastronomie";
                case Category.Hidden:
                    return "Hidden";
                default:
                    throw new ArgumentOutOfRangeException(nameof(category), category, "Please provide a new UI name for the Category in Category.Enums");
            }
        }

        /// <summary>
        /// Subcategory.Tables shares the value 14 with TableSeat, so it needs no case of its own
        /// and gets the TableSeat label. A second case for it would not compile, because it would
        /// be a duplicate case label.
        /// </summary>
        public static string ToStringUI(this Subcategory subcategory)
        {
            switch (subcategory)
            {
                case Subcategory.Table:
                    return "Tische";
                case Subcategory.Seat:
                    return "Einzelstühle";
                case Subcategory.Couch:
                    return "Lounge & Clubmöbel";
                case Subcategory.Video:
                    return "Video";
                case Subcategory.Audio:
                    return "Audio";
                case Subcategory.Stage:
                    return "Bühnen";
                case Subcategory.Light:
                    return "Lichter";
                case Subcategory.Dispenser:
                    return "Automaten";
                case Subcategory.Gastronomic:
                    return "Gastronomie";
                case Subcategory.Plants:
                    return "Pflanzen";
                case Subcategory.Separator:
                    return "Trennwand";
                case Subcategory.Other:
                    return "Sonstiges";
                case Subcategory.BuffetBar:
                    return "Buffets, Bar";
                case Subcategory.Garden:
                    return "Gartenmöbel";
                case Subcategory.TableSeat:
                    return "Stühle für Tische";
                case Subcategory.Decoration:
                    return "Dekoration";
                case Subcategory.Hidden:
                    return "Hidden";
                default:
                    // The exception carries the value that was passed in, so the message shows
                    // which member lacks a label.
                    throw new ArgumentOutOfRangeException(nameof(subcategory), subcategory, "Please provide a new UI name for the SubCategory in Category.sEnums");
            }
        }
    }
}
