/*
 * Exercises Tower in two modes: reading a file of placed blocks (false) and building levels from a
 * stock file (true), then saving and reading the result back. The helpers write temporary input
 * files, render the material tally as text and count how many blocks cover each stud of the base.
 * The tests use them to check round trips, leftover stock and exact coverage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace VezZLega
{
    public class TowerTests
    {
        private static string WriteFile(params string[] lines)
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, lines);
            return file;
        }

        // Builds a tower from a stock file, saves it and reads the saved file back.
        private static Tower BuildAndRead(out Tower built, params string[] stock)
        {
            // After building, built keeps the leftover stock as its tally. The tower read back
            // from the saved file instead tallies the blocks that were placed.
            built = new Tower(WriteFile(stock), true);
            string saved = Path.GetTempFileName();
            built.Save(saved);
            return new Tower(saved, false);
        }

        private static string Tally(Tower tower)
        {
            List<string> entries = new List<string>();
            foreach (KeyValuePair<Block, int> entry in tower.Material)
            {
                // This relies on Block's text form, such as R 2X4, and the entries must come out
                // in the order the expected strings use.
                entries.Add(entry.Key + " " + entry.Value);
            }
            return string.Join(", ", entries);
        }

        // Counts how many blocks of the level cover each stud of the base.
        private static int[,] Cover(List<PlacedBlock> level, int width, int height)
        {
            int[,] studs = new int[width, height];
            foreach (PlacedBlock placed in level)
            {
                for (int i = 0; i < placed.Block.Width; ++i)
                {
                    for (int j = 0; j < placed.Block.Height; ++j)
                    {
                        // A block reaching past the base throws IndexOutOfRangeException and fails
                        // the test. A count of 2 on a stud means two blocks overlap.
                        ++studs[placed.X + i, placed.Y + j];
                    }
                }
            }
            return studs;
        }

        [Fact]
        public void ReadTalliesTurnedBlocksAsOneAndSavesThemBack()
        {
            // A header line comes first, then lines of level, x, y, colour and size. The
            // unparseable line must be skipped, since two levels with 2 and 1 blocks are expected.
            string file = WriteFile("12  8  P", "1  0  0  R  2x4", "1  2  0  R  4x2", "not a block", "2  0  0  G  2x2");
            Tower tower = new Tower(file, false);
            Assert.Equal(2, tower.Levels.Count);
            Assert.Equal(2, tower.Levels[0].Count);
            PlacedBlock turned = tower.Levels[0][1];
            Assert.Equal(new Block(4, 2, Color.Red), turned.Block);
            Assert.Equal(2, turned.X);
            Assert.Equal(0, turned.Y);
            // The 4x2 block is tallied under R 2X4, so a turned block shares the entry of its
            // unturned size, giving 2 red and 1 green.
            Assert.Equal("R 2X4 2, G 2X2 1", Tally(tower));

            string saved = Path.GetTempFileName();
            tower.Save(saved);
            Tower again = new Tower(saved, false);
            Assert.Equal("P", again.Type);
            Assert.Equal(new[] { 2, 1 }, again.Levels.ConvertAll(level => level.Count));
            Assert.Equal(turned.Block, again.Levels[0][1].Block);
            Assert.Equal(Tally(tower), Tally(again));
        }

        [Fact]
        public void StockAndColourRules()
        {
            // A stock line that is not colour, size and count throws FormatException. A repeated
            // colour and size throws ArgumentException.
            Assert.Throws<FormatException>(() => new Tower(WriteFile("12  8  P", "R 2x4 10", "rubbish"), true));
            Assert.Throws<ArgumentException>(() => new Tower(WriteFile("12  8  P", "R 2x4 10", "R 2x4 3"), true));
            Assert.Equal(Color.Black, Block.ParseColor("X"));
        }

        [Fact]
        public void FullBuildCoversEveryStudOfEachLevelOnce()
        {
            Tower built;
            // The 12x8 base has 96 studs. 18 2x4 blocks (144 studs) plus 12 2x2 blocks (48 studs)
            // make 192, exactly two levels, so no stock is left.
            Tower read = BuildAndRead(out built, "12  8  P", "R 2x4 18", "G 2x2 12");
            Assert.Equal("R 2X4 0, G 2X2 0", Tally(built));
            Assert.Equal("R 2X4 18, G 2X2 12", Tally(read));
            Assert.Equal(2, read.Levels.Count);
            foreach (List<PlacedBlock> level in read.Levels)
            {
                Assert.All(Cover(level, 12, 8).Cast<int>(), count => Assert.Equal(1, count));
            }
        }

        [Fact]
        public void HollowBuildLaysWallsAndLeavesTheInsideEmpty()
        {
            Tower built;
            // Walls are two studs thick. 96 studs minus the 8x4 inside leaves 64, which is 8
            // bricks a level. So 20 bricks make two levels and leave 4, too few for a third.
            Tower read = BuildAndRead(out built, "12  8  D", "R 2x4 20");
            Assert.Equal("R 2X4 4", Tally(built));
            Assert.Equal("R 2X4 16", Tally(read));
            Assert.Equal(2, read.Levels.Count);
            foreach (List<PlacedBlock> level in read.Levels)
            {
                int[,] studs = Cover(level, 12, 8);
                for (int x = 0; x < 12; ++x)
                {
                    for (int y = 0; y < 8; ++y)
                    {
                        // Wall studs have x in 0..1 or 10..11, or y in 0..1 or 6..7.
                        Assert.Equal(x < 2 || y < 2 || x > 9 || y > 5 ? 1 : 0, studs[x, y]);
                    }
                }
            }
        }

        [Fact]
        public void ColourFlagGivesEachLevelTheFirstColourThatCompletesIt()
        {
            Tower built;
            // Each hollow level needs 8 bricks. Red fills level 0 and leaves 2, which cannot
            // finish another level, so level 1 uses all 8 green.
            Tower read = BuildAndRead(out built, "12  8  DB", "R 2x4 10", "G 2x4 8");
            Assert.Equal("R 2X4 2, G 2X4 0", Tally(built));
            Assert.Equal(2, read.Levels.Count);
            Assert.All(read.Levels[0], placed => Assert.Equal(Color.Red, placed.Block.Color));
            Assert.All(read.Levels[1], placed => Assert.Equal(Color.Green, placed.Block.Color));
        }

        [Fact]
        public void StockThatCompletesNoLevelIsLeftAsRead()
        {
            Tower built;
            // 25 studs is odd and each 1x2 block covers 2, so no level can be filled and the stock
            // stays at 30.
            Tower read = BuildAndRead(out built, "5  5  P", "Y 1x2 30");
            Assert.Empty(read.Levels);
            Assert.Equal("Y 1X2 30", Tally(built));
        }
    }
}
