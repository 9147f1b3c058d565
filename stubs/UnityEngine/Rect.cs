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

		public Vector2 center { get { return new Vector2(x + width * 0.5f, y + height * 0.5f); } }
	}
}
