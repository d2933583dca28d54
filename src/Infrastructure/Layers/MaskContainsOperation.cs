/*
 * Wraps a single Mask to answer set-style questions about it against lists of masks, layers or
 * integer indices. MaskContainsOperation asks whether the wrapped mask contains the given items,
 * while MaskIsOperation compares it through Mask's == and != operators. Every query delegates to
 * Mask members, and these classes only combine the results with LINQ. With no arguments, the All
 * forms return true, the Any forms false and the None forms true.
 */
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.Layers
{
    
    public class MaskContainsOperation
    {
        private readonly Mask mask;

        public MaskContainsOperation(Mask mask)
        {
            this.mask = mask;
        }

        public bool All(params Mask[] others)
        {
            return others.All(mask.Contains);
        }

        public bool Any(params Mask[] others)
        {
            // Uses ContainsAndNotEmpty rather than the Contains used by All, so Any and All do not
            // apply the same test to each mask. None negates this form.
            return others.Any(mask.ContainsAndNotEmpty);
        }

        public bool None(params Mask[] others)
        {
            return !Any(others);
        }

        public bool All(params Layer[] others)
        {
            return others.All(mask.Contains);
        }

        /// <summary>
        /// Passes only if every mask is contained and their layers, merged in a set, number exactly
        /// mask.LayerCount. Duplicates across masks merge, so masks holding {Floor} and {Floor,
        /// Player} give a count of 2.
        /// </summary>
        public bool Only(params Mask[] others)
        {
            if (others.All(mask.Contains))
            {
                var hash = new HashSet<Layer>();
                foreach (Mask m in others)
                {
                    hash.UnionWith(m.GetLayers());
                }

                return hash.Count == mask.LayerCount;
            }
            return false;
        }

        public bool Any(params Layer[] others)
        {
            return others.Any(mask.Contains);
        }

        /// <summary>
        /// Unlike the Mask overload, this compares the array length directly, so a repeated layer
        /// counts twice: Only(Floor, Floor) on a mask holding Floor alone compares 2 with 1.
        /// </summary>
        public bool Only(params Layer[] others)
        {
            return others.All(mask.Contains) && others.Length == mask.LayerCount;
        }

        public bool None(params Layer[] others)
        {
            return !Any(others);
        }

        public bool All(params int[] others)
        {
            return others.All(mask.Contains);
        }

        public bool Any(params int[] others)
        {
            return others.Any(mask.Contains);
        }

        public bool None(params int[] others)
        {
            return !Any(others);
        }

        public bool Only(params int[] others)
        {
            return others.All(mask.Contains) && others.Length == mask.LayerCount;
        }
    }

    public class MaskIsOperation
    {
        private readonly Mask mask;

        public MaskIsOperation(Mask mask)
        {
            this.mask = mask;
        }


        public bool Any(params int[] others)
        {
            return others.Any(other => mask == other);
        }

        public bool Any(params Layer[] others)
        {
            return others.Any(other => mask == other);
        }

        public bool Any(params Mask[] others)
        {
            return others.Any(other => mask == other);
        }

        public bool Exactly(params int[] others)
        {
            // Hands the whole array to Mask's array operator as one operand, whereas Any compares
            // the mask with each element separately.
            return mask == others;
        }

        public bool Exactly(params Layer[] others)
        {
            return mask == others;
        }

        public bool Exactly(params Mask[] others)
        {
            return mask == others;
        }

        public bool Not(params int[] others)
        {
            // Not negates the whole-array comparison, whereas None requires the mask to differ
            // from every single element.
            return mask != others;
        }

        public bool Not(params Layer[] others)
        {
            return mask != others;
        }

        public bool Not(params Mask[] others)
        {
            return mask != others;
        }

        public bool None(params int[] others)
        {
            return others.All(other => mask != other);
        }

        public bool None(params Layer[] others)
        {
            return others.All(other => mask != other);
        }

        public bool None(params Mask[] others)
        {
            return others.All(other => mask != other);
        }
    }
}
