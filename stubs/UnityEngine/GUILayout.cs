// Stand-in for the Unity 4 engine: GUILayout (immediate-mode GUI, run from OnGUI each frame). Nothing
// is drawn: controls stack in rows of RowHeight pixels down the current area, and a mouse-button
// press this frame on a control changes the value it returns. GUI y runs down from the screen top.

namespace UnityEngine
{
    public static partial class GUILayout
    {
        internal const float RowHeight = 20f;

        private static Rect area;
        private static float nextRowY;

        public static void BeginArea(Rect screenRect)
        {
            area = screenRect;
            nextRowY = screenRect.y;
        }

        public static void EndArea()
        {
            BeginArea(new Rect(0f, 0f, Screen.width, Screen.height));
        }

        /// <summary>
        /// One row of equal buttons across the area; a press on one selects it.
        /// </summary>
        public static int Toolbar(int selected, string[] texts)
        {
            Rect row = NextRow();
            float? x = PressedAt(row);
            return x == null ? selected : Mathf.Min((int)(x.Value * texts.Length), texts.Length - 1);
        }

        /// <summary>
        /// A row-wide slider (for the plug-in stand-ins' panels): a press sets the value by where
        /// along the row it lands.
        /// </summary>
        internal static float HorizontalSlider(float value, float leftValue, float rightValue)
        {
            float? x = PressedAt(NextRow());
            return x == null ? value : leftValue + x.Value * (rightValue - leftValue);
        }

        private static Rect NextRow()
        {
            Rect row = new Rect(area.x, nextRowY, area.width, RowHeight);
            nextRowY += RowHeight;
            return row;
        }

        /// <summary>
        /// Where across the row (0 to 1) the mouse button went down this frame, or null.
        /// </summary>
        private static float? PressedAt(Rect row)
        {
            Vector2 point = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            if (!Input.GetMouseButtonDown(0) || !row.Contains(point))
            {
                return null;
            }
            return (point.x - row.x) / row.width;
        }
    }
}
