// Stand-in for Unity's UnityEngine: plain values, and a GUI colour that the stand-in's drawing prints.
namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float xMax => x + width;
        public float yMax => y + height;

        /// <summary>
        /// Prints plain numbers such as 535, unlike Unity's Rect, which prints two decimals
        /// (535.00).
        /// </summary>
        public override string ToString() => $"(x:{x}, y:{y}, width:{width}, height:{height})";
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);

        public override string ToString() => $"({x}, {y})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color yellow => new Color(1f, 0.92f, 0.016f, 1f);

        /// <summary>
        /// Rounds to two decimals, so yellow's 0.016 prints as 0.02; Unity prints three decimals.
        /// </summary>
        public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    public enum TextAnchor
    {
        UpperLeft,
        MiddleLeft,
        MiddleRight
    }

    public static class Mathf
    {
        public static float Max(float a, float b) => a > b ? a : b;
    }

    public static class GUI
    {
        public static Color color = Color.white;
    }
}
