namespace VezZLega
{
    /// <summary>
    /// A block laid on a level, its top-left stud at the zero-based column X and row Y of the base.
    /// The block keeps the orientation it was laid in: Width along X, Height along Y.
    /// </summary>
    public class PlacedBlock
    {
        private Block block;
        private int x;
        private int y;

        public Block Block
        {
            get { return block; }
            set { block = value; }
        }

        public int X
        {
            get { return x; }
            set { x = value; }
        }

        public int Y
        {
            get { return y; }
            set { y = value; }
        }

        public PlacedBlock(Block block, int x, int y)
        {
            this.block = block;
            this.x = x;
            this.y = y;
        }
    }
}
