// Image codecs for the Texture2D stand-in (not a Unity type): a PNG decoder/encoder over ZLibStream and a
// baseline JPEG decoder/encoder. Pixels are RGBA8, rows top to bottom as the files store them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	internal static class ImageCodecs
	{
		// Decodes PNG or JPEG bytes; false when the format is unknown or not supported.
		internal static bool TryDecode(byte[] data, out int width, out int height, out byte[] rgba)
		{
			width = height = 0;
			rgba = null;
			if (data == null || data.Length < 8)
				return false;
			try
			{
				if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
					return Png.Decode(data, out width, out height, out rgba);
				if (data[0] == 0xFF && data[1] == 0xD8)
					return Jpeg.Decode(data, out width, out height, out rgba);
			}
			catch (Exception)
			{
				width = height = 0;
				rgba = null;
			}
			return false;
		}

		internal static class Png
		{
			static readonly uint[] crcTable = MakeCrcTable();

			static uint[] MakeCrcTable()
			{
				var table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				return table;
			}

			static uint Crc(byte[] buffer, int offset, int count)
			{
				uint c = 0xFFFFFFFFu;
				for (int i = offset; i < offset + count; i++)
					c = crcTable[(c ^ buffer[i]) & 0xFF] ^ (c >> 8);
				return c ^ 0xFFFFFFFFu;
			}

			static int ReadInt(byte[] d, int p) => (d[p] << 24) | (d[p + 1] << 16) | (d[p + 2] << 8) | d[p + 3];

			internal static bool Decode(byte[] d, out int width, out int height, out byte[] rgba)
			{
				width = height = 0;
				rgba = null;
				int pos = 8, bitDepth = 0, colorType = 0, interlace = 0;
				byte[] palette = null, trns = null;
				var idat = new MemoryStream();
				while (pos + 8 <= d.Length)
				{
					int length = ReadInt(d, pos);
					string type = Encoding.ASCII.GetString(d, pos + 4, 4);
					int data = pos + 8;
					if (length < 0 || data + length > d.Length)
						return false;
					switch (type)
					{
						case "IHDR":
							width = ReadInt(d, data);
							height = ReadInt(d, data + 4);
							bitDepth = d[data + 8];
							colorType = d[data + 9];
							interlace = d[data + 12];
							break;
						case "PLTE":
							palette = new byte[length];
							Array.Copy(d, data, palette, 0, length);
							break;
						case "tRNS":
							trns = new byte[length];
							Array.Copy(d, data, trns, 0, length);
							break;
						case "IDAT":
							idat.Write(d, data, length);
							break;
					}
					pos = data + length + 4;
					if (type == "IEND")
						break;
				}
				if (width <= 0 || height <= 0)
					return false;
				int channels = colorType switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => 0 };
				if (channels == 0)
					return false;
				idat.Position = 0;
				byte[] raw;
				using (var z = new ZLibStream(idat, CompressionMode.Decompress))
				using (var o = new MemoryStream())
				{
					z.CopyTo(o);
					raw = o.ToArray();
				}
				int bitsPerPixel = channels * bitDepth;
				int bpp = Math.Max(1, bitsPerPixel / 8);
				rgba = new byte[width * height * 4];
				int offset = 0;
				if (interlace == 0)
					DecodePass(raw, ref offset, width, height, bitsPerPixel, bpp, (x, y) => (x, y), rgba, width, colorType, bitDepth, palette, trns);
				else
				{
					int[] sx = { 0, 4, 0, 2, 0, 1, 0 }, sy = { 0, 0, 4, 0, 2, 0, 1 }, dx = { 8, 8, 4, 4, 2, 2, 1 }, dy = { 8, 8, 8, 4, 4, 2, 2 };
					for (int p = 0; p < 7; p++)
					{
						int pw = (width - sx[p] + dx[p] - 1) / dx[p], ph = (height - sy[p] + dy[p] - 1) / dy[p];
						if (pw <= 0 || ph <= 0)
							continue;
						int pass = p;
						DecodePass(raw, ref offset, pw, ph, bitsPerPixel, bpp, (x, y) => (sx[pass] + x * dx[pass], sy[pass] + y * dy[pass]), rgba, width, colorType, bitDepth, palette, trns);
					}
				}
				return true;
			}

			static void DecodePass(byte[] raw, ref int offset, int w, int h, int bitsPerPixel, int bpp, Func<int, int, (int, int)> place,
				byte[] rgba, int fullWidth, int colorType, int bitDepth, byte[] palette, byte[] trns)
			{
				int stride = (w * bitsPerPixel + 7) / 8;
				var prev = new byte[stride];
				var line = new byte[stride];
				for (int y = 0; y < h; y++)
				{
					int filter = raw[offset++];
					Array.Copy(raw, offset, line, 0, stride);
					offset += stride;
					for (int i = 0; i < stride; i++)
					{
						int a = i >= bpp ? line[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
						int v = line[i];
						switch (filter)
						{
							case 1: v += a; break;
							case 2: v += b; break;
							case 3: v += (a + b) >> 1; break;
							case 4:
								int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c);
								v += pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
								break;
						}
						line[i] = (byte)v;
					}
					for (int x = 0; x < w; x++)
					{
						var (px, py) = place(x, y);
						int o = (py * fullWidth + px) * 4;
						ReadPixel(line, x, colorType, bitDepth, palette, trns, rgba, o);
					}
					var t = prev; prev = line; line = t;
				}
			}

			static int Sample(byte[] line, int index, int bitDepth)
			{
				switch (bitDepth)
				{
					case 8: return line[index];
					case 16: return line[index * 2];
					default:
						int bit = index * bitDepth;
						int v = (line[bit >> 3] >> (8 - bitDepth - (bit & 7))) & ((1 << bitDepth) - 1);
						return v;
				}
			}

			static int Sample16(byte[] line, int index, int bitDepth) =>
				bitDepth == 16 ? (line[index * 2] << 8) | line[index * 2 + 1] : Sample(line, index, bitDepth);

			static byte Scale(int v, int bitDepth) => bitDepth >= 8 ? (byte)v : (byte)(v * 255 / ((1 << bitDepth) - 1));

			static void ReadPixel(byte[] line, int x, int colorType, int bitDepth, byte[] palette, byte[] trns, byte[] rgba, int o)
			{
				switch (colorType)
				{
					case 0:
					{
						int v = Sample(line, x, bitDepth);
						byte g = Scale(v, bitDepth);
						rgba[o] = rgba[o + 1] = rgba[o + 2] = g;
						rgba[o + 3] = trns != null && trns.Length >= 2 && Sample16(line, x, bitDepth) == ((trns[0] << 8) | trns[1]) ? (byte)0 : (byte)255;
						break;
					}
					case 2:
					{
						rgba[o] = (byte)Sample(line, x * 3, bitDepth);
						rgba[o + 1] = (byte)Sample(line, x * 3 + 1, bitDepth);
						rgba[o + 2] = (byte)Sample(line, x * 3 + 2, bitDepth);
						bool transparent = trns != null && trns.Length >= 6 &&
							Sample16(line, x * 3, bitDepth) == ((trns[0] << 8) | trns[1]) &&
							Sample16(line, x * 3 + 1, bitDepth) == ((trns[2] << 8) | trns[3]) &&
							Sample16(line, x * 3 + 2, bitDepth) == ((trns[4] << 8) | trns[5]);
						rgba[o + 3] = transparent ? (byte)0 : (byte)255;
						break;
					}
					case 3:
					{
						int i = Sample(line, x, bitDepth);
						if (palette != null && i * 3 + 2 < palette.Length)
						{
							rgba[o] = palette[i * 3];
							rgba[o + 1] = palette[i * 3 + 1];
							rgba[o + 2] = palette[i * 3 + 2];
						}
						rgba[o + 3] = trns != null && i < trns.Length ? trns[i] : (byte)255;
						break;
					}
					case 4:
						rgba[o] = rgba[o + 1] = rgba[o + 2] = (byte)Sample(line, x * 2, bitDepth);
						rgba[o + 3] = (byte)Sample(line, x * 2 + 1, bitDepth);
						break;
					case 6:
						rgba[o] = (byte)Sample(line, x * 4, bitDepth);
						rgba[o + 1] = (byte)Sample(line, x * 4 + 1, bitDepth);
						rgba[o + 2] = (byte)Sample(line, x * 4 + 2, bitDepth);
						rgba[o + 3] = (byte)Sample(line, x * 4 + 3, bitDepth);
						break;
				}
			}

			// Writes an 8-bit RGBA (or RGB when alpha is false) PNG; each row takes the filter with the smallest sum.
			internal static byte[] Encode(int width, int height, byte[] rgba, bool alpha)
			{
				int channels = alpha ? 4 : 3;
				int stride = width * channels;
				var filtered = new MemoryStream();
				var prev = new byte[stride];
				var cur = new byte[stride];
				var candidate = new byte[stride];
				var best = new byte[stride];
				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
						for (int c = 0; c < channels; c++)
							cur[x * channels + c] = rgba[(y * width + x) * 4 + c];
					long bestSum = long.MaxValue;
					int bestFilter = 0;
					for (int f = 0; f < 5; f++)
					{
						long sum = 0;
						for (int i = 0; i < stride; i++)
						{
							int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
							int pred = f switch
							{
								1 => a,
								2 => b,
								3 => (a + b) >> 1,
								4 => Math.Abs(b - c) <= Math.Abs(a - c) && Math.Abs(b - c) <= Math.Abs(a + b - 2 * c) ? a : Math.Abs(a - c) <= Math.Abs(a + b - 2 * c) ? b : c,
								_ => 0
							};
							byte v = (byte)(cur[i] - pred);
							candidate[i] = v;
							sum += v < 128 ? v : 256 - v;
						}
						if (sum < bestSum)
						{
							bestSum = sum;
							bestFilter = f;
							Array.Copy(candidate, best, stride);
						}
					}
					filtered.WriteByte((byte)bestFilter);
					filtered.Write(best, 0, stride);
					var t = prev; prev = cur; cur = t;
				}
				byte[] compressed;
				using (var o = new MemoryStream())
				{
					using (var z = new ZLibStream(o, CompressionLevel.Optimal, true))
						z.Write(filtered.GetBuffer(), 0, (int)filtered.Length);
					compressed = o.ToArray();
				}
				var png = new MemoryStream();
				png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
				var ihdr = new byte[13];
				WriteInt(ihdr, 0, width);
				WriteInt(ihdr, 4, height);
				ihdr[8] = 8;
				ihdr[9] = (byte)(alpha ? 6 : 2);
				WriteChunk(png, "IHDR", ihdr);
				WriteChunk(png, "IDAT", compressed);
				WriteChunk(png, "IEND", new byte[0]);
				return png.ToArray();
			}

			static void WriteInt(byte[] b, int p, int v)
			{
				b[p] = (byte)(v >> 24);
				b[p + 1] = (byte)(v >> 16);
				b[p + 2] = (byte)(v >> 8);
				b[p + 3] = (byte)v;
			}

			static void WriteChunk(Stream s, string type, byte[] data)
			{
				var buf = new byte[data.Length + 12];
				WriteInt(buf, 0, data.Length);
				Encoding.ASCII.GetBytes(type, 0, 4, buf, 4);
				Array.Copy(data, 0, buf, 8, data.Length);
				WriteInt(buf, 8 + data.Length, (int)Crc(buf, 4, data.Length + 4));
				s.Write(buf, 0, buf.Length);
			}
		}

		internal static class Jpeg
		{
			static readonly int[] zigzag =
			{
				0, 1, 8, 16, 9, 2, 3, 10, 17, 24, 32, 25, 18, 11, 4, 5, 12, 19, 26, 33, 40, 48, 41, 34, 27, 20, 13, 6, 7, 14, 21,
				28, 35, 42, 49, 56, 57, 50, 43, 36, 29, 22, 15, 23, 30, 37, 44, 51, 58, 59, 52, 45, 38, 31, 39, 46, 53, 60, 61,
				54, 47, 55, 62, 63
			};

			static readonly float[,] cosTable = MakeCos();

			static float[,] MakeCos()
			{
				var t = new float[8, 8];
				for (int x = 0; x < 8; x++)
					for (int u = 0; u < 8; u++)
						t[x, u] = (float)((u == 0 ? Math.Sqrt(0.5) : 1.0) * Math.Cos((2 * x + 1) * u * Math.PI / 16));
				return t;
			}

			sealed class Huffman
			{
				// code length -> (code -> symbol)
				internal readonly Dictionary<int, byte>[] ByLength = new Dictionary<int, byte>[17];

				internal Huffman(byte[] counts, byte[] symbols)
				{
					int code = 0, k = 0;
					for (int len = 1; len <= 16; len++)
					{
						ByLength[len] = new Dictionary<int, byte>();
						for (int i = 0; i < counts[len - 1]; i++)
							ByLength[len][code++] = symbols[k++];
						code <<= 1;
					}
				}
			}

			sealed class Component
			{
				internal int Id, H, V, Tq, Td, Ta, Pred;
				internal int BlocksW, BlocksH;
				internal byte[] Pixels;
			}

			sealed class BitReader
			{
				readonly byte[] d;
				internal int Pos;
				int bits, count;

				internal BitReader(byte[] d, int pos) { this.d = d; Pos = pos; }

				internal int Bit()
				{
					if (count == 0)
					{
						if (Pos >= d.Length)
							return 0;
						int b = d[Pos++];
						if (b == 0xFF)
						{
							int next = Pos < d.Length ? d[Pos] : 0;
							if (next == 0)
								Pos++;
							else if (next >= 0xD0 && next <= 0xD7)
								b = 0; // a marker inside the data: pad with zeros until the restart is handled
							else
							{
								b = 0;
								Pos--;
							}
						}
						bits = b;
						count = 8;
					}
					count--;
					return (bits >> count) & 1;
				}

				internal int Bits(int n)
				{
					int v = 0;
					for (int i = 0; i < n; i++)
						v = (v << 1) | Bit();
					return v;
				}

				internal void Reset()
				{
					count = 0;
					// skip to the RSTn marker and past it
					while (Pos + 1 < d.Length && !(d[Pos] == 0xFF && d[Pos + 1] >= 0xD0 && d[Pos + 1] <= 0xD7))
						Pos++;
					if (Pos + 1 < d.Length)
						Pos += 2;
				}
			}

			static int Decode(BitReader r, Huffman h)
			{
				int code = 0;
				for (int len = 1; len <= 16; len++)
				{
					code = (code << 1) | r.Bit();
					if (h.ByLength[len].TryGetValue(code, out var s))
						return s;
				}
				throw new InvalidDataException("bad huffman code");
			}

			static int Extend(int v, int t) => t == 0 ? 0 : v < (1 << (t - 1)) ? v - (1 << t) + 1 : v;

			internal static bool Decode(byte[] d, out int width, out int height, out byte[] rgba)
			{
				width = height = 0;
				rgba = null;
				var qt = new int[4][];
				var dc = new Huffman[4];
				var ac = new Huffman[4];
				var comps = new List<Component>();
				int restart = 0, pos = 2, hmax = 1, vmax = 1;
				bool adobeRgb = false;
				while (pos + 4 <= d.Length)
				{
					if (d[pos] != 0xFF)
					{
						pos++;
						continue;
					}
					int marker = d[pos + 1];
					if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7) || marker == 0xFF)
					{
						pos += marker == 0xFF ? 1 : 2;
						continue;
					}
					if (marker == 0xD9)
						break;
					int len = (d[pos + 2] << 8) | d[pos + 3];
					int seg = pos + 4, end = pos + 2 + len;
					switch (marker)
					{
						case 0xDB:
							for (int p = seg; p < end;)
							{
								int pq = d[p] >> 4, tq = d[p] & 15;
								p++;
								var table = new int[64];
								for (int i = 0; i < 64; i++)
								{
									table[zigzag[i]] = pq == 0 ? d[p] : (d[p] << 8) | d[p + 1];
									p += pq == 0 ? 1 : 2;
								}
								qt[tq] = table;
							}
							break;
						case 0xC4:
							for (int p = seg; p < end;)
							{
								int tc = d[p] >> 4, th = d[p] & 15;
								var counts = new byte[16];
								Array.Copy(d, p + 1, counts, 0, 16);
								int total = 0;
								foreach (var c in counts)
									total += c;
								var symbols = new byte[total];
								Array.Copy(d, p + 17, symbols, 0, total);
								(tc == 0 ? dc : ac)[th] = new Huffman(counts, symbols);
								p += 17 + total;
							}
							break;
						case 0xC0:
						case 0xC1:
							if (d[seg] != 8)
								return false;
							height = (d[seg + 1] << 8) | d[seg + 2];
							width = (d[seg + 3] << 8) | d[seg + 4];
							int n = d[seg + 5];
							for (int i = 0; i < n; i++)
							{
								int p = seg + 6 + i * 3;
								var c = new Component { Id = d[p], H = d[p + 1] >> 4, V = d[p + 1] & 15, Tq = d[p + 2] };
								hmax = Math.Max(hmax, c.H);
								vmax = Math.Max(vmax, c.V);
								comps.Add(c);
							}
							break;
						case 0xC2:
						case 0xC3:
						case 0xC5:
						case 0xC6:
						case 0xC7:
						case 0xC9:
						case 0xCA:
						case 0xCB:
						case 0xCD:
						case 0xCE:
						case 0xCF:
							return false; // progressive, lossless and arithmetic-coded JPEGs are not read
						case 0xDD:
							restart = (d[seg] << 8) | d[seg + 1];
							break;
						case 0xEE:
							if (len >= 12 && Encoding.ASCII.GetString(d, seg, 5) == "Adobe")
								adobeRgb = d[seg + 11] == 0 && comps.Count != 1;
							break;
						case 0xDA:
						{
							int ns = d[seg];
							var scan = new List<Component>();
							for (int i = 0; i < ns; i++)
							{
								var c = comps.Find(k => k.Id == d[seg + 1 + i * 2]);
								c.Td = d[seg + 2 + i * 2] >> 4;
								c.Ta = d[seg + 2 + i * 2] & 15;
								scan.Add(c);
							}
							int mcusX = (width + 8 * hmax - 1) / (8 * hmax), mcusY = (height + 8 * vmax - 1) / (8 * vmax);
							foreach (var c in comps)
							{
								c.BlocksW = mcusX * c.H;
								c.BlocksH = mcusY * c.V;
								c.Pixels = new byte[c.BlocksW * 8 * c.BlocksH * 8];
								c.Pred = 0;
							}
							var r = new BitReader(d, end);
							var block = new float[64];
							int mcuCount = 0;
							for (int my = 0; my < mcusY; my++)
								for (int mx = 0; mx < mcusX; mx++)
								{
									if (restart > 0 && mcuCount > 0 && mcuCount % restart == 0)
									{
										r.Reset();
										foreach (var c in scan)
											c.Pred = 0;
									}
									mcuCount++;
									foreach (var c in scan)
										for (int by = 0; by < c.V; by++)
											for (int bx = 0; bx < c.H; bx++)
											{
												DecodeBlock(r, c, dc[c.Td], ac[c.Ta], qt[c.Tq], block);
												StoreBlock(c, block, (mx * c.H + bx) * 8, (my * c.V + by) * 8);
											}
								}
							pos = r.Pos;
							continue;
						}
					}
					pos = end;
				}
				if (width <= 0 || height <= 0 || comps.Count == 0 || comps[0].Pixels == null)
					return false;
				rgba = new byte[width * height * 4];
				for (int y = 0; y < height; y++)
					for (int x = 0; x < width; x++)
					{
						int o = (y * width + x) * 4;
						if (comps.Count < 3)
						{
							byte g = At(comps[0], x, y, hmax, vmax);
							rgba[o] = rgba[o + 1] = rgba[o + 2] = g;
						}
						else
						{
							float Y = At(comps[0], x, y, hmax, vmax), cb = At(comps[1], x, y, hmax, vmax), cr = At(comps[2], x, y, hmax, vmax);
							if (adobeRgb)
							{
								rgba[o] = (byte)Y;
								rgba[o + 1] = (byte)cb;
								rgba[o + 2] = (byte)cr;
							}
							else
							{
								rgba[o] = Clamp(Y + 1.402f * (cr - 128));
								rgba[o + 1] = Clamp(Y - 0.344136f * (cb - 128) - 0.714136f * (cr - 128));
								rgba[o + 2] = Clamp(Y + 1.772f * (cb - 128));
							}
						}
						rgba[o + 3] = 255;
					}
				return true;
			}

			static byte At(Component c, int x, int y, int hmax, int vmax)
			{
				int cx = x * c.H / hmax, cy = y * c.V / vmax;
				return c.Pixels[cy * c.BlocksW * 8 + cx];
			}

			static byte Clamp(float v) => v <= 0 ? (byte)0 : v >= 255 ? (byte)255 : (byte)(v + 0.5f);

			static void DecodeBlock(BitReader r, Component c, Huffman dcTable, Huffman acTable, int[] q, float[] block)
			{
				var coef = new int[64];
				int t = Decode(r, dcTable);
				c.Pred += Extend(r.Bits(t), t);
				coef[0] = c.Pred * q[0];
				for (int k = 1; k < 64;)
				{
					int rs = Decode(r, acTable);
					int run = rs >> 4, size = rs & 15;
					if (size == 0)
					{
						if (run == 15)
						{
							k += 16;
							continue;
						}
						break;
					}
					k += run;
					if (k > 63)
						break;
					coef[zigzag[k]] = Extend(r.Bits(size), size) * q[zigzag[k]];
					k++;
				}
				// separable inverse DCT
				var tmp = new float[64];
				for (int y = 0; y < 8; y++)
					for (int x = 0; x < 8; x++)
					{
						float s = 0;
						for (int u = 0; u < 8; u++)
							s += cosTable[x, u] * coef[y * 8 + u];
						tmp[y * 8 + x] = s / 2;
					}
				for (int x = 0; x < 8; x++)
					for (int y = 0; y < 8; y++)
					{
						float s = 0;
						for (int v = 0; v < 8; v++)
							s += cosTable[y, v] * tmp[v * 8 + x];
						block[y * 8 + x] = s / 2 + 128;
					}
			}

			static void StoreBlock(Component c, float[] block, int px, int py)
			{
				int stride = c.BlocksW * 8;
				for (int y = 0; y < 8; y++)
					for (int x = 0; x < 8; x++)
						c.Pixels[(py + y) * stride + px + x] = Clamp(block[y * 8 + x]);
			}

			// ---- encoder: baseline, 4:4:4, the standard tables of the JPEG specification's annex K ----

			static readonly byte[] lumQ =
			{
				16, 11, 10, 16, 24, 40, 51, 61, 12, 12, 14, 19, 26, 58, 60, 55, 14, 13, 16, 24, 40, 57, 69, 56, 14, 17, 22, 29, 51, 87, 80, 62,
				18, 22, 37, 56, 68, 109, 103, 77, 24, 35, 55, 64, 81, 104, 113, 92, 49, 64, 78, 87, 103, 121, 120, 101, 72, 92, 95, 98, 112, 100, 103, 99
			};

			static readonly byte[] chrQ =
			{
				17, 18, 24, 47, 99, 99, 99, 99, 18, 21, 26, 66, 99, 99, 99, 99, 24, 26, 56, 99, 99, 99, 99, 99, 47, 66, 99, 99, 99, 99, 99, 99,
				99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99
			};

			static readonly byte[] dcLumCounts = { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 };
			static readonly byte[] dcChrCounts = { 0, 3, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0 };
			static readonly byte[] dcSymbols = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
			static readonly byte[] acLumCounts = { 0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 0x7d };
			static readonly byte[] acChrCounts = { 0, 2, 1, 2, 4, 4, 3, 4, 7, 5, 4, 4, 0, 1, 2, 0x77 };

			static readonly byte[] acLumSymbols =
			{
				0x01, 0x02, 0x03, 0x00, 0x04, 0x11, 0x05, 0x12, 0x21, 0x31, 0x41, 0x06, 0x13, 0x51, 0x61, 0x07, 0x22, 0x71, 0x14, 0x32, 0x81, 0x91, 0xa1, 0x08,
				0x23, 0x42, 0xb1, 0xc1, 0x15, 0x52, 0xd1, 0xf0, 0x24, 0x33, 0x62, 0x72, 0x82, 0x09, 0x0a, 0x16, 0x17, 0x18, 0x19, 0x1a, 0x25, 0x26, 0x27, 0x28,
				0x29, 0x2a, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49, 0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59,
				0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68, 0x69, 0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x83, 0x84, 0x85, 0x86, 0x87, 0x88, 0x89,
				0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5, 0xa6, 0xa7, 0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6,
				0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3, 0xc4, 0xc5, 0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda, 0xe1, 0xe2,
				0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf1, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8, 0xf9, 0xfa
			};

			static readonly byte[] acChrSymbols =
			{
				0x00, 0x01, 0x02, 0x03, 0x11, 0x04, 0x05, 0x21, 0x31, 0x06, 0x12, 0x41, 0x51, 0x07, 0x61, 0x71, 0x13, 0x22, 0x32, 0x81, 0x08, 0x14, 0x42, 0x91,
				0xa1, 0xb1, 0xc1, 0x09, 0x23, 0x33, 0x52, 0xf0, 0x15, 0x62, 0x72, 0xd1, 0x0a, 0x16, 0x24, 0x34, 0xe1, 0x25, 0xf1, 0x17, 0x18, 0x19, 0x1a, 0x26,
				0x27, 0x28, 0x29, 0x2a, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49, 0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58,
				0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68, 0x69, 0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x82, 0x83, 0x84, 0x85, 0x86, 0x87,
				0x88, 0x89, 0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5, 0xa6, 0xa7, 0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4,
				0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3, 0xc4, 0xc5, 0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda,
				0xe2, 0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8, 0xf9, 0xfa
			};

			// symbol -> (code, length)
			static (int code, int len)[] CodeTable(byte[] counts, byte[] symbols)
			{
				var table = new (int, int)[256];
				int code = 0, k = 0;
				for (int len = 1; len <= 16; len++)
				{
					for (int i = 0; i < counts[len - 1]; i++)
						table[symbols[k++]] = (code++, len);
					code <<= 1;
				}
				return table;
			}

			sealed class BitWriter
			{
				internal readonly MemoryStream Out = new MemoryStream();
				int acc, n;

				internal void Write(int code, int len)
				{
					for (int i = len - 1; i >= 0; i--)
					{
						acc = (acc << 1) | ((code >> i) & 1);
						if (++n == 8)
						{
							Out.WriteByte((byte)acc);
							if (acc == 0xFF)
								Out.WriteByte(0);
							acc = n = 0;
						}
					}
				}

				internal void Flush()
				{
					while (n != 0)
						Write(1, 1);
				}
			}

			internal static byte[] Encode(int width, int height, byte[] rgba, int quality)
			{
				quality = Math.Max(1, Math.Min(100, quality));
				int scale = quality < 50 ? 5000 / quality : 200 - quality * 2;
				var ql = new int[64];
				var qc = new int[64];
				for (int i = 0; i < 64; i++)
				{
					ql[i] = Math.Max(1, Math.Min(255, (lumQ[i] * scale + 50) / 100));
					qc[i] = Math.Max(1, Math.Min(255, (chrQ[i] * scale + 50) / 100));
				}
				var s = new MemoryStream();
				void Marker(int m, byte[] body)
				{
					s.WriteByte(0xFF);
					s.WriteByte((byte)m);
					s.WriteByte((byte)((body.Length + 2) >> 8));
					s.WriteByte((byte)(body.Length + 2));
					s.Write(body, 0, body.Length);
				}
				s.WriteByte(0xFF);
				s.WriteByte(0xD8);
				Marker(0xE0, new byte[] { (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0 });
				var dqt = new byte[130];
				dqt[0] = 0;
				dqt[65] = 1;
				for (int i = 0; i < 64; i++)
				{
					dqt[1 + i] = (byte)ql[zigzag[i]];
					dqt[66 + i] = (byte)qc[zigzag[i]];
				}
				Marker(0xDB, dqt);
				Marker(0xC0, new byte[] { 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 3, 1, 0x11, 0, 2, 0x11, 1, 3, 0x11, 1 });
				var dht = new MemoryStream();
				void Table(int cls, byte[] counts, byte[] symbols)
				{
					dht.WriteByte((byte)cls);
					dht.Write(counts, 0, 16);
					dht.Write(symbols, 0, symbols.Length);
				}
				Table(0x00, dcLumCounts, dcSymbols);
				Table(0x10, acLumCounts, acLumSymbols);
				Table(0x01, dcChrCounts, dcSymbols);
				Table(0x11, acChrCounts, acChrSymbols);
				Marker(0xC4, dht.ToArray());
				Marker(0xDA, new byte[] { 3, 1, 0x00, 2, 0x11, 3, 0x11, 0, 63, 0 });

				var dcL = CodeTable(dcLumCounts, dcSymbols);
				var acL = CodeTable(acLumCounts, acLumSymbols);
				var dcC = CodeTable(dcChrCounts, dcSymbols);
				var acC = CodeTable(acChrCounts, acChrSymbols);
				var w = new BitWriter();
				int predY = 0, predCb = 0, predCr = 0;
				var by = new float[64];
				var bcb = new float[64];
				var bcr = new float[64];
				for (int y0 = 0; y0 < height; y0 += 8)
					for (int x0 = 0; x0 < width; x0 += 8)
					{
						for (int y = 0; y < 8; y++)
							for (int x = 0; x < 8; x++)
							{
								int px = Math.Min(width - 1, x0 + x), py = Math.Min(height - 1, y0 + y);
								int o = (py * width + px) * 4;
								float r = rgba[o], g = rgba[o + 1], b = rgba[o + 2];
								by[y * 8 + x] = 0.299f * r + 0.587f * g + 0.114f * b - 128;
								bcb[y * 8 + x] = -0.168736f * r - 0.331264f * g + 0.5f * b;
								bcr[y * 8 + x] = 0.5f * r - 0.418688f * g - 0.081312f * b;
							}
						predY = EncodeBlock(w, by, ql, predY, dcL, acL);
						predCb = EncodeBlock(w, bcb, qc, predCb, dcC, acC);
						predCr = EncodeBlock(w, bcr, qc, predCr, dcC, acC);
					}
				w.Flush();
				var data = w.Out.ToArray();
				s.Write(data, 0, data.Length);
				s.WriteByte(0xFF);
				s.WriteByte(0xD9);
				return s.ToArray();
			}

			static int EncodeBlock(BitWriter w, float[] block, int[] q, int pred, (int code, int len)[] dc, (int code, int len)[] ac)
			{
				var tmp = new float[64];
				var coef = new int[64];
				for (int y = 0; y < 8; y++)
					for (int u = 0; u < 8; u++)
					{
						float s = 0;
						for (int x = 0; x < 8; x++)
							s += cosTable[x, u] * block[y * 8 + x];
						tmp[y * 8 + u] = s / 2;
					}
				for (int u = 0; u < 8; u++)
					for (int v = 0; v < 8; v++)
					{
						float s = 0;
						for (int y = 0; y < 8; y++)
							s += cosTable[y, v] * tmp[y * 8 + u];
						coef[v * 8 + u] = (int)Math.Round(s / 2 / q[v * 8 + u]);
					}
				int diff = coef[0] - pred;
				WriteValue(w, dc, 0, diff, true);
				int run = 0;
				for (int k = 1; k < 64; k++)
				{
					int c = coef[zigzag[k]];
					if (c == 0)
					{
						run++;
						continue;
					}
					while (run > 15)
					{
						w.Write(ac[0xF0].code, ac[0xF0].len);
						run -= 16;
					}
					WriteValue(w, ac, run, c, false);
					run = 0;
				}
				if (run > 0)
					w.Write(ac[0].code, ac[0].len);
				return coef[0];
			}

			static void WriteValue(BitWriter w, (int code, int len)[] table, int run, int value, bool isDc)
			{
				int abs = Math.Abs(value), size = 0;
				while (abs >> size != 0)
					size++;
				var (code, len) = table[isDc ? size : (run << 4) | size];
				w.Write(code, len);
				if (size > 0)
					w.Write(value < 0 ? value + (1 << size) - 1 : value, size);
			}
		}
	}
}
