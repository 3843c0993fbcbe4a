// Stand-in for Vectrosity, the line drawing package: plain. Lines keep their points and
// width on an object with a renderer; nothing is drawn.
using UnityEngine;

namespace Vectrosity
{
	public enum LineType { Continuous, Discrete, Points }

	public class VectorLine
	{
		public Vector3[] points3;
		public float lineWidth;
		public GameObject vectorObject;

		public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType)
		{
			points3 = points;
			lineWidth = width;
			vectorObject = new GameObject(name);
			vectorObject.AddComponent<MeshRenderer>();
		}

		/// <summary>A continuous line through the points, drawn at once.</summary>
		public static VectorLine SetLine3D(Color color, params Vector3[] points)
		{
			VectorLine line = new VectorLine("Line3D", points, color, null, 1f, LineType.Continuous);
			line.Draw3D();
			return line;
		}

		/// <summary>Puts the points on a circle of radius around origin, facing up; the last meets the first.</summary>
		public void MakeCircle(Vector3 origin, Vector3 up, float radius, int segments)
		{
			Vector3 n = up.normalized;
			Vector3 side = Vector3.Cross(n, Mathf.Abs(n.z) < 0.9f ? Vector3.forward : Vector3.right).normalized;
			Vector3 other = Vector3.Cross(n, side);
			int count = points3.Length;
			for (int i = 0; i < count; i++)
			{
				float angle = 2 * Mathf.PI * i / Mathf.Max(1, segments);
				points3[i] = origin + (side * Mathf.Cos(angle) + other * Mathf.Sin(angle)) * radius;
			}
		}

		/// <summary>Puts the twelve edges of a box (24 points, pairs) centred on position.</summary>
		public void MakeCube(Vector3 position, float xSize, float ySize, float zSize)
		{
			Vector3 h = new Vector3(xSize, ySize, zSize) * 0.5f;
			int[,] edges = { {0,1},{2,3},{4,5},{6,7},{0,2},{1,3},{4,6},{5,7},{0,4},{1,5},{2,6},{3,7} };
			for (int e = 0; e < 12 && 2 * e + 1 < points3.Length; e++)
				for (int k = 0; k < 2; k++)
				{
					int c = edges[e, k];
					points3[2 * e + k] = position + new Vector3((c & 1) == 0 ? -h.x : h.x, (c & 2) == 0 ? -h.y : h.y, (c & 4) == 0 ? -h.z : h.z);
				}
		}

		public void Draw() { }

		public void Draw3D() { }

		public static void Destroy(ref VectorLine line)
		{
			if (line != null && line.vectorObject != null)
				Object.Destroy(line.vectorObject);
			line = null;
		}

		public static void Destroy(ref VectorPoints points)
		{
			if (points != null && points.vectorObject != null)
				Object.Destroy(points.vectorObject);
			points = null;
		}
	}

	public class VectorPoints : VectorLine
	{
		public VectorPoints(string name, Vector3[] points, Color[] colors, Material material, float width)
			: base(name, points, Color.white, material, width, LineType.Points)
		{
		}
	}
}
