/*
 * Wraps a seeded System.Random and records every number it returns in generatedNumbers, in order.
 */
using System;
using System.Collections.Generic;

namespace Dravirel.World
{
    public class Randomizer
    {
        private Random randomizer;
        public List<int> generatedNumbers = new List<int>();

        public Randomizer(int seed)
        {
            randomizer = new Random(seed);
        }

        public int GetRandomInt(int min, int max)
        {
            // max is exclusive, so (0, 3) yields 0, 1 or 2; the same seed repeats the same
            // sequence.
            int number = randomizer.Next(min, max);
            generatedNumbers.Add(number);
            
            return number;
        }
    }
}
