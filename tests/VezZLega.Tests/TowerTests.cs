using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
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

        [Fact]
        public void ReadTalliesTurnedBlocksAsOneAndSavesThemBack()
        {
            string file = WriteFile("12  8  P", "1  0  0  R  2x4", "1  2  0  R  4x2", "not a block", "2  0  0  G  2x2");
            Tower tower = new Tower(file, false);
            Assert.Equal(2, tower.Levels.Count);
            Assert.Equal(2, tower.Levels[0].Count);
            PlacedBlock turned = tower.Levels[0][1];
            Assert.Equal(new Block(4, 2, Color.Red), turned.Block);
            Assert.Equal(2, turned.X);
            Assert.Equal(0, turned.Y);
            Assert.Equal(new Dictionary<Block, int> { { new Block(2, 4, Color.Red), 2 }, { new Block(2, 2, Color.Green), 1 } }, tower.Material);

            string saved = Path.GetTempFileName();
            tower.Save(saved);
            Tower again = new Tower(saved, false);
            Assert.Equal("P", again.Type);
            Assert.Equal(new[] { 2, 1 }, again.Levels.ConvertAll(level => level.Count));
            Assert.Equal(turned.Block, again.Levels[0][1].Block);
            Assert.Equal(tower.Material, again.Material);
        }

        [Fact]
        public void StockAndColourRules()
        {
            Assert.Throws<FormatException>(() => new Tower(WriteFile("12  8  P", "R 2x4 10", "rubbish"), true));
            Assert.Throws<ArgumentException>(() => new Tower(WriteFile("12  8  P", "R 2x4 10", "R 2x4 3"), true));
            Assert.Equal(Color.Black, Block.ParseColor("X"));
        }
    }
}
