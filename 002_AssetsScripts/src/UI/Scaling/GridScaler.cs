using Dorlezo.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Scaling
{
    /// <summary>
    /// Resizes grid cells to fill the width, with spacing and padding as a fraction of the width
    /// and the original cell aspect kept.
    /// </summary>
    [RequireComponent( typeof(RectTransform) )]
    [RequireComponent( typeof(GridLayoutGroup) )]
    public class GridScaler : MonoBehaviour
    {
        [SerializeField]
        private float spacing;

        private RectTransform rect;
        private GridLayoutGroup grid;

        private float aspect;

        private void Start()
        {
            UpdateScale();
        }

        private void OnEnable()
        {
            UpdateScale();
        }

        private void UpdateScale()
        {
            Init();

            Assert.True(grid.constraint == GridLayoutGroup.Constraint.FixedColumnCount, "Only supports fixed columns" );

            Rect contentRect = rect.rect;

            float padding = contentRect.width * spacing;

            // The padding is rounded to whole units because RectOffset takes integers, while
            // spacing keeps the exact value.
            int pad = Mathf.RoundToInt(padding);
            grid.spacing = Vector2.one * padding;
            grid.padding = new RectOffset(pad, pad, pad, pad);

            int column = grid.constraintCount;
            float width = contentRect.width;

            // Width 1000, spacing 0.02, 3 columns: padding 20, leaving 1000 - 40 - 40 = 920, so
            // cells are about 306.7 wide.
            width -= ( padding * 2 );
            width -= ( padding * ( column - 1 ) );

            width /= column;

            float height = width * aspect;


            grid.cellSize = new Vector2( width, height );
        }

        private void Init()
        {
            rect = GetComponent<RectTransform>();
            grid = GetComponent<GridLayoutGroup>();

            // Reads the ratio from the current cellSize, which UpdateScale then overwrites, so
            // each later call reads the aspect back from the cell it wrote itself. A cell written
            // while the rect had no width keeps the aspect read before.
            if (grid.cellSize.x > 0)
                aspect = grid.cellSize.y / grid.cellSize.x;

        }
    }
}
