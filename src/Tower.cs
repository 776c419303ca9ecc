/*
 * Reads a tower file and either plans levels from a stock of blocks or loads a layout whose blocks
 * are already placed, then can write that layout out again. The first line gives base width, base
 * height and a type code. With building on, later lines list blocks and counts. Planning runs
 * BuildLevels, then FillLevel per level, LayBlock per stud and Fits per candidate position, all
 * drawing on the shared material counts. With building off, later lines give each block's level,
 * position and size, and the material is tallied from them.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace VezZLega
{
    public class Tower
    {
        private int baseWidth;
        private int baseHeight;
        private string type;
        /// <summary>
        /// Count per block; in a loaded tower every key has width no greater than height, so both
        /// orientations tally together.
        /// </summary>
        private Dictionary<Block, int> material;
        /// <summary>
        /// Bottom level first; index 0 is level 1 in the file.
        /// </summary>
        private List<List<PlacedBlock>> levels;

        public int BaseWidth
        {
            get { return baseWidth; }
            set { baseWidth = value; }
        }

        public int BaseHeight
        {
            get { return baseHeight; }
            set { baseHeight = value; }
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public List<List<PlacedBlock>> Levels
        {
            get { return levels; }
            set { levels = value; }
        }

        public Dictionary<Block, int> Material
        {
            get { return material; }
            set { material = value; }
        }

        public Tower(string inputFile, bool shouldBuild)
        {
            String[] inputInfo = File.ReadAllLines(inputFile);
            Regex towerRegex = new Regex(@"([0-9]{1,2})[ ]+([0-9]{1,2})[ ]+([PDB]{1,2})");
            // The match is unanchored. If the line doesn't match, the groups are empty and
            // int.Parse throws FormatException.
            Match towerMatch = towerRegex.Match(inputInfo[0]);
            this.baseWidth = int.Parse(towerMatch.Groups[1].Value);
            this.baseHeight = int.Parse(towerMatch.Groups[2].Value);
            this.type = towerMatch.Groups[3].Value;
            if (shouldBuild)
            {
                // Every later line must match, e.g. 'R 2x4 12' is twelve red 2x4 blocks. A
                // repeated colour and size as written makes Add throw, though R 2x4 and R 4x2 are
                // separate keys.
                Regex materialRegex = new Regex(@"([ARGBY]{1})[ ]+([0-9]{1,2})[xX]([0-9]{1,2})[ ]+([0-9]+)");
                this.material = new Dictionary<Block, int>();
                for (int i = 1; i < inputInfo.Length; ++i)
                {
                    Match materialMatch = materialRegex.Match(inputInfo[i]);
                    this.material.Add(new Block(int.Parse(materialMatch.Groups[2].Value), int.Parse(materialMatch.Groups[3].Value), Block.ParseColor(materialMatch.Groups[1].Value)), int.Parse(materialMatch.Groups[4].Value));
                }
                // A second letter B keeps each level to one colour; a first letter of B builds
                // nothing.
                if (type[0] == 'P') this.BuildFull(type.Length > 1 && type[1] == 'B');
                else if (type[0] == 'D') this.BuildEmpty(type.Length > 1 && type[1] == 'B');
            }
            else
            {
                // Each line gives level, x, y, colour and size, e.g. '1 0 0 R 4x2'; lines that
                // don't match are skipped.
                Regex towerInputRegex = new Regex(@"([0-9]+)[ ]+([0-9]{1,2})[ ]+([0-9]{1,2})[ ]+([ARGBY]{1})[ ]+([0-9]{1,2})[xX]([0-9]{1,2})");
                this.material = new Dictionary<Block, int>();
                this.levels = new List<List<PlacedBlock>>();
                for (int i = 1; i < inputInfo.Length; ++i)
                {
                    Match towerInputMatch = towerInputRegex.Match(inputInfo[i]);
                    if (towerInputMatch.Success)
                    {
                        Block currentBlock = new Block(int.Parse(towerInputMatch.Groups[5].Value), int.Parse(towerInputMatch.Groups[6].Value), Block.ParseColor(towerInputMatch.Groups[4].Value));
                        int level = int.Parse(towerInputMatch.Groups[1].Value), x = int.Parse(towerInputMatch.Groups[2].Value), y = int.Parse(towerInputMatch.Groups[3].Value);

                        // Only one list is added per line, so a line's level may be at most one
                        // above the highest level so far, or the index throws.
                        if (level - 1 >= this.levels.Count)
                        {
                            this.levels.Add(new List<PlacedBlock>());
                        }
                        this.levels[level - 1].Add(new PlacedBlock(currentBlock, x, y));
                        // The swap comes after placing and Block is a struct, so the level keeps
                        // the block as written while the tally counts a 4x2 as 2x4.
                        if (currentBlock.Width > currentBlock.Height)
                        {
                            int swap = currentBlock.Height;
                            currentBlock.Height = currentBlock.Width;
                            currentBlock.Width = swap;
                        }
                        if (this.material.ContainsKey(currentBlock))
                        {
                            this.material[currentBlock] = this.material[currentBlock] + 1;
                        }
                        else
                        {
                            this.material.Add(currentBlock, 1);
                        }
                    }
                }
            }
        }

        private void BuildFull(bool colors)
        {
            this.levels = new List<List<PlacedBlock>>();
            this.BuildLevels(false, colors);
        }

        private void BuildEmpty(bool colors)
        {
            this.levels = new List<List<PlacedBlock>>();
            this.BuildLevels(true, colors);
        }

        // Lays levels from the bottom up for as long as the stock left completes the next one. With
        // the colour flag each level takes the first colour, in stock order, that completes it.
        private void BuildLevels(bool hollow, bool colors)
        {
            // Keys are copied once; only the counts in material change as blocks are used.
            List<Block> stock = new List<Block>(this.material.Keys);
            List<Color> stockColors = new List<Color>();
            foreach (Block block in stock)
            {
                if (!stockColors.Contains(block.Color))
                {
                    stockColors.Add(block.Color);
                }
            }
            while (true)
            {
                List<PlacedBlock> level = null;
                if (colors)
                {
                    for (int i = 0; i < stockColors.Count && level == null; ++i)
                    {
                        level = this.FillLevel(stock, hollow, stockColors[i]);
                    }
                }
                else
                {
                    level = this.FillLevel(stock, hollow, null);
                }
                // Stops at the first level nothing completes; each failed attempt has already
                // restored the counts.
                if (level == null)
                {
                    return;
                }
                this.levels.Add(level);
            }
        }

        // Covers the level's studs row by row from the stock. A level that can't be completed gives
        // null, and the blocks it took go back to the stock.
        private List<PlacedBlock> FillLevel(List<Block> stock, bool hollow, Color? color)
        {
            // The snapshot is put back on failure, so an unfinished level uses no blocks.
            Dictionary<Block, int> before = new Dictionary<Block, int>(this.material);
            // Indexed [x, y]. Rows are scanned top to bottom, each left to right.
            bool[,] covered = new bool[this.baseWidth, this.baseHeight];
            List<PlacedBlock> level = new List<PlacedBlock>();
            for (int y = 0; y < this.baseHeight; ++y)
            {
                for (int x = 0; x < this.baseWidth; ++x)
                {
                    // A hollow level covers only the studs on the base's edge.
                    bool edge = x == 0 || y == 0 || x == this.baseWidth - 1 || y == this.baseHeight - 1;
                    if (covered[x, y] || (hollow && !edge))
                    {
                        continue;
                    }
                    PlacedBlock placed = this.LayBlock(stock, covered, x, y, hollow, color);
                    if (placed == null)
                    {
                        this.material = before;
                        return null;
                    }
                    // E.g. a 4x2 laid at 0, 0 on a 4x2 base marks all eight studs, and the scan
                    // skips the rest.
                    for (int i = 0; i < placed.Block.Width; ++i)
                    {
                        for (int j = 0; j < placed.Block.Height; ++j)
                        {
                            covered[placed.X + i, placed.Y + j] = true;
                        }
                    }
                    level.Add(placed);
                }
            }
            return level;
        }

        // Finds the first stock entry that fits over the stud at x, y and takes it from the stock.
        private PlacedBlock LayBlock(List<Block> stock, bool[,] covered, int x, int y, bool hollow, Color? color)
        {
            // Entries are tried in stock order, so the first one with blocks left that fits is
            // used before any later entry.
            foreach (Block entry in stock)
            {
                if (this.material[entry] == 0 || (color.HasValue && entry.Color != color.Value))
                {
                    continue;
                }
                // Lying is long along x and standing is long along y; a 2x4 entry gives a 4x2
                // lying and a 2x4 standing.
                Block lying = new Block(Math.Max(entry.Width, entry.Height), Math.Min(entry.Width, entry.Height), entry.Color);
                Block standing = new Block(lying.Height, lying.Width, entry.Color);
                // Blocks lie on the top and bottom rows and stand on the others, else they are turned.
                Block[] turns = y == 0 || y == this.baseHeight - 1 ? new Block[] { lying, standing } : new Block[] { standing, lying };
                // The top-left stud goes on x, y; in a hollow level the block may sit further left or up.
                for (int reach = 0; reach < (hollow ? 2 : 1); ++reach)
                {
                    foreach (Block turn in turns)
                    {
                        // Reach 0 tries only x, y; reach 1 tries every position still covering x,
                        // y, since interior studs of a hollow level are never visited and may be
                        // free, e.g. a standing 2x4 at x 5 on a 6-wide base fails at left 5 but
                        // may fit at left 4.
                        for (int top = y; top > y - (reach == 0 ? 1 : turn.Height); --top)
                        {
                            for (int left = x; left > x - (reach == 0 ? 1 : turn.Width); --left)
                            {
                                if (this.Fits(covered, turn, left, top))
                                {
                                    // Only the entry's count falls; the placed turn is a new
                                    // Block, so its orientation leaves the key unchanged.
                                    this.material[entry] = this.material[entry] - 1;
                                    return new PlacedBlock(turn, left, top);
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        // Whether the block laid with its top-left stud at left, top stays on the base and on free studs.
        private bool Fits(bool[,] covered, Block block, int left, int top)
        {
            // Bounds are checked first so the loop below never indexes outside covered.
            if (left < 0 || top < 0 || left + block.Width > this.baseWidth || top + block.Height > this.baseHeight)
            {
                return false;
            }
            for (int i = 0; i < block.Width; ++i)
            {
                for (int j = 0; j < block.Height; ++j)
                {
                    if (covered[left + i, top + j])
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public void Save(string targetFile)
        {
            // False overwrites any existing file; the using block flushes and closes it.
            using (StreamWriter towerWriter = new StreamWriter(targetFile, false))
            {
                // The fields use the same order and spacing the constructor's [ ]+ patterns
                // accept, so loading with building off reads the layout back.
                towerWriter.WriteLine(this.baseWidth + "  " + this.baseHeight + "  " + this.type);
                // Levels are written in order and numbered from 1, which meets the loader's
                // one-level-at-a-time rule.
                for (int i = 0; i < levels.Count; ++i)
                {
                    foreach (PlacedBlock placedBlock in levels[i])
                    {
                        towerWriter.WriteLine((i + 1) + "  " + placedBlock.X + "  " + placedBlock.Y + "  " + placedBlock.Block.Color.Name[0] + "  " + placedBlock.Block.Width + "x" + placedBlock.Block.Height);
                    }
                }
            }
        }
    }
}
