using System;
using System.Collections.Generic;

namespace VezZLega
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Tower tower;
            try
            {
                if (args.Length == 3 && args[0] == "build")
                {
                    tower = new Tower(args[1], true);
                    tower.Save(args[2]);
                }
                else if (args.Length == 2 && args[0] == "read")
                {
                    tower = new Tower(args[1], false);
                }
                else
                {
                    Console.Error.WriteLine("usage: VezZLega build STOCK TOWER | read TOWER");
                    return 1;
                }
            }
            catch (Exception e)
            {
                // A file that can't be read or a line that Tower rejects ends the run with its message.
                Console.Error.WriteLine("error: " + e.Message);
                return 1;
            }
            // After build the tally is the stock left over; after read it is what the tower uses.
            Console.WriteLine("levels: " + tower.Levels.Count);
            foreach (KeyValuePair<Block, int> entry in tower.Material)
            {
                Console.WriteLine(entry.Key + "  " + entry.Value);
            }
            return 0;
        }
    }
}
