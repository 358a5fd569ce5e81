// Stand-in for the Unity engine (not rebuilt): Rect, computed for real.
namespace UnityEngine
{
	public struct Rect
	{
		float m_x, m_y, m_width, m_height;

		public Rect(float x, float y, float width, float height) { m_x = x; m_y = y; m_width = width; m_height = height; }

		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) => new Rect(xmin, ymin, xmax - xmin, ymax - ymin);

		public float x { get => m_x; set => m_x = value; }
		public float y { get => m_y; set => m_y = value; }
		public float width { get => m_width; set => m_width = value; }
		public float height { get => m_height; set => m_height = value; }

		public float xMin { get => m_x; set { float xmax = xMax; m_x = value; m_width = xmax - m_x; } }
		public float yMin { get => m_y; set { float ymax = yMax; m_y = value; m_height = ymax - m_y; } }
		public float xMax { get => m_x + m_width; set => m_width = value - m_x; }
		public float yMax { get => m_y + m_height; set => m_height = value - m_y; }

		public override string ToString() => string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_x, m_y, m_width, m_height);
	}
}
