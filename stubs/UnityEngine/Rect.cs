// Stand-in for the Unity engine (not rebuilt): Rect value type.
namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float left, float top, float width, float height)
		{
			x = left;
			y = top;
			this.width = width;
			this.height = height;
		}

		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
		public Vector2 center { get { return new Vector2(x + width * 0.5f, y + height * 0.5f); } }
		public Vector2 size { get { return new Vector2(width, height); } }

		/// <summary>Min edges inclusive, max edges exclusive.</summary>
		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public bool Contains(Vector3 point) { return Contains(new Vector2(point.x, point.y)); }
	}
}
