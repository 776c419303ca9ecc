using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace VezZLega
{
    public class Tower
    {
        private int baseWidth;
        private int baseHeight;
        private string type;
        private Dictionary<Block, int> material;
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
            // First line holds base width, base height and a one- or two-letter kind from P, D and
            // B, e.g. "12  8  PB".
            Regex towerRegex = new Regex(@"([0-9]{1,2})[ ]+([0-9]{1,2})[ ]+([PDB]{1,2})");
            Match towerMatch = towerRegex.Match(inputInfo[0]);
            this.baseWidth = int.Parse(towerMatch.Groups[1].Value);
            this.baseHeight = int.Parse(towerMatch.Groups[2].Value);
            this.type = towerMatch.Groups[3].Value;
            if (shouldBuild)
            {
                // Stock line: colour letter, size and count, e.g. "R 2x4 10". A line that does not
                // match throws on parsing, and a repeated colour and size throws on the duplicate
                // key.
                Regex materialRegex = new Regex(@"([ARGBY]{1})[ ]+([0-9]{1,2})[xX]([0-9]{1,2})[ ]+([0-9]+)");
                this.material = new Dictionary<Block, int>();
                for (int i = 1; i < inputInfo.Length; ++i)
                {
                    Match materialMatch = materialRegex.Match(inputInfo[i]);
                    this.material.Add(new Block(int.Parse(materialMatch.Groups[2].Value), int.Parse(materialMatch.Groups[3].Value), Block.ParseColor(materialMatch.Groups[1].Value)), int.Parse(materialMatch.Groups[4].Value));
                }
                // The first letter picks full or hollow building; a second letter B turns on the
                // colour flag.
                if (type[0] == 'P') this.BuildFull(type.Length > 1 && type[1] == 'B');
                else if (type[0] == 'D') this.BuildEmpty(type.Length > 1 && type[1] == 'B');
            }
            else
            {
                // Placed line: level, x, y, colour letter and size, e.g. "3 4 5 G 2x4".
                // Non-matching lines are skipped here.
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

                        // Adds only one level per line, so levels must appear in ascending order
                        // without gaps; a jump ahead fails on the index below.
                        if (level - 1 >= this.levels.Count)
                        {
                            this.levels.Add(new List<PlacedBlock>());
                        }
                        // The placed block keeps its orientation as read; only the tally copy
                        // below is normalised.
                        this.levels[level - 1].Add(new PlacedBlock(currentBlock, x, y));
                        // Stores the smaller side as width so 4x2 and 2x4 share one tally entry.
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
        }

        private void BuildEmpty(bool colors)
        {
            this.levels = new List<List<PlacedBlock>>();
        }

        public void Save(string targetFile)
        {
            using (StreamWriter towerWriter = new StreamWriter(targetFile, false))
            {
                // Header is written in the same layout the constructor reads back.
                towerWriter.WriteLine(this.baseWidth + "  " + this.baseHeight + "  " + this.type);
                for (int i = 0; i < levels.Count; ++i)
                {
                    foreach (PlacedBlock placedBlock in levels[i])
                    {
                        // Levels are written one-based to match the input numbering.
                        towerWriter.WriteLine((i + 1) + "  " + placedBlock.X + "  " + placedBlock.Y + "  " + placedBlock.Block.Color.Name[0] + "  " + placedBlock.Block.Width + "x" + placedBlock.Block.Height);
                    }
                }
            }
        }
    }
}
