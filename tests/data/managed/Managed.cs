// A small 64-bit .NET assembly for the tests: types, fields, methods, a branch, calls and a switch.
using System;

namespace Sample
{
    public class Counter
    {
        private int total;
        public static string Label = "counter";

        public int Add(int value)
        {
            if (value < 0)
            {
                return total;
            }
            total += value;
            return Twice(total);
        }

        public static int Twice(int value)
        {
            return value * 2;
        }

        public string Describe(int kind)
        {
            switch (kind)
            {
                case 0: return "zero";
                case 1: return "one";
                case 2: return "two";
                default: return Label + kind.ToString();
            }
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            Counter counter = new Counter();
            Console.WriteLine(counter.Describe(args.Length));
            return counter.Add(args.Length);
        }
    }
}
