/*
 * Turns a decoration category into the grid layout values (padding, cell size, spacing) for its
 * item list. The switch names four categories in their own branch, but both branches assign the
 * same numbers, so every category currently gets an identical grid.
 */
using UnityEngine;

namespace Game
{
    public static class DecorationCategoryExtentions
    {
        public static GridInfo GetGridInfo(this DecorationCategory category)
        {
            GridInfo info = new GridInfo();

            switch(category)
            {
                case DecorationCategory.CupCake_Frosting:
                case DecorationCategory.CupCake_Decoration3D:
                case DecorationCategory.CupCake_Topper:
                case DecorationCategory.Drink_Straw:
                {
                    // RectOffset takes left, right, top, bottom, so this is 20 units of top
                    // padding and 40 of bottom, with none at the sides.
                    info.padding = new RectOffset(0, 0, 20, 40);
                    info.cellSize = new Vector2(150f, 150f);
                    info.spacing = new Vector2(0f, 15f);
                }
                break;
                default:
                {
                    info.padding = new RectOffset(0, 0, 20, 40);
                    info.cellSize = new Vector2(150f, 150f);
                    info.spacing = new Vector2(0f, 15f);
                }
                break;
            }

            return info;
        }
    }
}
