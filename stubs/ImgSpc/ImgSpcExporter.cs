// Stands in for the ImgSpc SVG exporter (a scene component that exports the camera's view as an SVG file). Here the
// plan is drawn from the scene's colliders seen from above: one rectangle per collider (its x/z bounds in metres, north
// up), written to the file set by SetFilename (".svg" added when missing; '\' separates folders, as on Windows).
// Exported hands the SVG text on once the file is written.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace ImgSpc.Exporters
{
	public class ImgSpcExporter : MonoBehaviour
	{
		public string ExportMethod;
		public bool OpenInFileExplorer;
		public event Action<string> Exported;
		string filename;

		public void SetFilename(string file) => filename = file;

		public void Export()
		{
			var path = filename.Replace('\\', Path.DirectorySeparatorChar);
			if (!path.EndsWith(".svg", StringComparison.OrdinalIgnoreCase))
				path += ".svg";
			var boxes = FindObjectsOfType<Collider>().Select(c => (c.name, b: c.bounds)).Where(c => c.b.size != Vector3.zero).ToList();
			float minX = boxes.Count == 0 ? 0 : boxes.Min(c => c.b.min.x), maxX = boxes.Count == 0 ? 1 : boxes.Max(c => c.b.max.x);
			float minZ = boxes.Count == 0 ? 0 : boxes.Min(c => c.b.min.z), maxZ = boxes.Count == 0 ? 1 : boxes.Max(c => c.b.max.z);
			string F(float v) => v.ToString("0.###", CultureInfo.InvariantCulture);
			var svg = new StringBuilder($"<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 {F(maxX - minX)} {F(maxZ - minZ)}\">\n");
			foreach (var (name, b) in boxes)
				svg.Append($"  <rect x=\"{F(b.min.x - minX)}\" y=\"{F(maxZ - b.max.z)}\" width=\"{F(b.size.x)}\" height=\"{F(b.size.z)}\" fill=\"none\" stroke=\"black\" stroke-width=\"0.02\"><title>{System.Security.SecurityElement.Escape(name)}</title></rect>\n");
			svg.Append("</svg>\n");
			File.WriteAllText(path, svg.ToString());
			Exported?.Invoke(svg.ToString());
		}
	}
}
