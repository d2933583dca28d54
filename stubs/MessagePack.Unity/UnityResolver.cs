// Stands in for MessagePack-CSharp's Unity support (MessagePack.Unity): UnityResolver with formatters for the engine's value types.
using System;
using System.Collections.Generic;
using MessagePack.Formatters;
using MessagePack.Unity.Extension;
using UnityEngine;

namespace MessagePack.Unity
{
	public sealed class UnityResolver : IFormatterResolver
	{
		public static readonly IFormatterResolver Instance = new UnityResolver();

		static readonly Dictionary<Type, object> formatters = new Dictionary<Type, object>
		{
			{ typeof(Vector2), new FloatsFormatter<Vector2>(v => new[] { v.x, v.y }, f => new Vector2(f[0], f[1])) },
			{ typeof(Vector3), new FloatsFormatter<Vector3>(v => new[] { v.x, v.y, v.z }, f => new Vector3(f[0], f[1], f[2])) },
			{ typeof(Vector4), new FloatsFormatter<Vector4>(v => new[] { v.x, v.y, v.z, v.w }, f => new Vector4(f[0], f[1], f[2], f[3])) },
			{ typeof(Quaternion), new FloatsFormatter<Quaternion>(v => new[] { v.x, v.y, v.z, v.w }, f => new Quaternion(f[0], f[1], f[2], f[3])) },
			{ typeof(Color), new FloatsFormatter<Color>(v => new[] { v.r, v.g, v.b, v.a }, f => new Color(f[0], f[1], f[2], f[3])) },
			{ typeof(Color32), new FloatsFormatter<Color32>(v => new float[] { v.r, v.g, v.b, v.a }, f => new Color32((byte)f[0], (byte)f[1], (byte)f[2], (byte)f[3])) },
			{ typeof(Rect), new FloatsFormatter<Rect>(v => new[] { v.x, v.y, v.width, v.height }, f => new Rect(f[0], f[1], f[2], f[3])) },
			{ typeof(Bounds), new FloatsFormatter<Bounds>(v => new[] { v.center.x, v.center.y, v.center.z, v.size.x, v.size.y, v.size.z }, f => new Bounds(new Vector3(f[0], f[1], f[2]), new Vector3(f[3], f[4], f[5]))) },
		};

		UnityResolver() { }

		public IMessagePackFormatter<T> GetFormatter<T>()
		{
			return formatters.TryGetValue(typeof(T), out object f) ? (IMessagePackFormatter<T>)f : null;
		}
	}
}

namespace MessagePack.Unity.Extension
{
	// A value type written as an array of its float components.
	internal sealed class FloatsFormatter<T> : IMessagePackFormatter<T>
	{
		readonly Func<T, float[]> toFloats;
		readonly Func<float[], T> fromFloats;

		public FloatsFormatter(Func<T, float[]> toFloats, Func<float[], T> fromFloats) { this.toFloats = toFloats; this.fromFloats = fromFloats; }

		public void Serialize(ref MessagePackWriter writer, T value, MessagePackSerializerOptions options)
		{
			float[] f = toFloats(value);
			writer.WriteArrayHeader(f.Length);
			foreach (float x in f) writer.Write(x);
		}

		public T Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
		{
			float[] f = new float[reader.ReadArrayHeader()];
			for (int i = 0; i < f.Length; i++) f[i] = reader.ReadSingle();
			return fromFloats(f);
		}
	}
}
