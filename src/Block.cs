/*
 * Holds a block's size in grid cells and its colour, along with the one-letter colour codes Tower
 * reads from input files and writes back when saving.
 */
using System.Drawing;

namespace VezZLega
{
    /// <summary>
    /// As a struct, blocks with equal width, height and colour compare equal, so they share one key
    /// in Tower's material dictionary.
    /// </summary>
    public struct Block
    {
        private int width;
        private int height;
        private Color color;

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        public Block(int width, int height, Color color)
        {
            this.width = width;
            this.height = height;
            this.color = color;
        }

        /// <summary>
        /// Any code other than the five listed gives Black.
        /// </summary>
        public static Color ParseColor(string color)
        {
            switch (color)
            {
                case "A":
                    return Color.Aqua;
                case "R":
                    return Color.Red;
                case "G":
                    return Color.Green;
                case "B":
                    return Color.Blue;
                case "Y":
                    return Color.Yellow;
                default:
                    return Color.Black;
            }
        }

        public override string ToString()
        {
            // For the five listed colours, the first letter of the colour name is the code
            // ParseColor reads back, e.g. a red 2x4 prints as R 2X4.
            return color.Name[0] + " " + width + "X" + height;
        }
    }
}
