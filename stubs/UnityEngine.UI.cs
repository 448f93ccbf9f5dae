// Stand-in for Unity's UnityEngine.UI (cannot be had here): the components and members that src/ sets.
// They keep their values; no layout is computed, as there is no renderer.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color;
    }

    public class ContentSizeFitter : MonoBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit;
        public FitMode verticalFit;
    }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredWidth;
        public float preferredHeight;
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum Axis { Horizontal, Vertical }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 cellSize;
        public Corner startCorner;
        public Axis startAxis;
        public TextAnchor childAlignment;
        public Constraint constraint;
        public int constraintCount;
    }
}
