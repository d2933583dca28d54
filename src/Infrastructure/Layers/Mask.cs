using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.Layers
{
    /// <summary>
    /// A set of layers, given as layers or layer numbers; cast to int it is the bit mask that Physics takes.
    /// </summary>
    public class Mask
    {
        public static readonly Mask AllLayers = new Mask(Enumerable.Range(0, 32).ToArray());
        public static readonly Mask Obstacle = new Mask(Layer.Obstacles);
        public static readonly Mask Obstacles = Obstacle;
        public static readonly Mask ObstacleAndInteriors = new Mask(Layer.Obstacles, Layer.ExteriorObjectBlocking);
        public static readonly Mask Placeable = new Mask(Layer.Placeable, Layer.Stackable);
        public static readonly Mask Walkable = new Mask(Layer.Floor, Layer.Placeable);
        public static readonly Mask Selectable = new Mask(Layer.Selectables);
        public static readonly Mask Clickable = new Mask(Layer.Selectables, Layer.Obstacles, Layer.Stackable);

        private readonly int bits;

        private Mask(int bits, bool unused)
        {
            this.bits = bits;
        }

        public Mask(params int[] layers) : this(layers.Aggregate(0, (b, l) => b | 1 << l), false) { }

        public Mask(params Layer[] layers) : this(layers.Select(l => (int) l).ToArray()) { }

        public Mask(params Mask[] masks) : this(masks.Aggregate(0, (b, m) => b | m.bits), false) { }

        public int LayerCount => GetLayers().Count();

        public IEnumerable<Layer> GetLayers() => Enumerable.Range(0, 32).Where(l => (bits & 1 << l) != 0).Select(l => (Layer) l);

        public bool Contains(Mask other) => (bits & other.bits) == other.bits;

        public bool Contains(Layer layer) => Contains((int) layer);

        public bool Contains(int layer) => (bits & 1 << layer) != 0;

        public bool ContainsAndNotEmpty(Mask other) => other.bits != 0 && Contains(other);

        public static Mask operator -(Mask mask, Mask other) => new Mask(mask.bits & ~other.bits, false);

        public static bool operator ==(Mask left, Mask right) => left?.bits == right?.bits;

        public static bool operator !=(Mask left, Mask right) => !(left == right);

        public static implicit operator Mask(int layer) => new Mask(layer);

        public static implicit operator Mask(Layer layer) => new Mask(layer);

        public static implicit operator Mask(int[] layers) => new Mask(layers);

        public static implicit operator Mask(Layer[] layers) => new Mask(layers);

        public static implicit operator Mask(Mask[] masks) => new Mask(masks);

        public static explicit operator int(Mask mask) => mask.bits;

        public override bool Equals(object obj) => obj is Mask other && other.bits == bits;

        public override int GetHashCode() => bits;

        public override string ToString() => string.Join(",", GetLayers());
    }
}
