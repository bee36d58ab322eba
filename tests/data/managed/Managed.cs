// A small 64-bit .NET assembly for the tests: types, fields, methods, a branch, calls and a switch,
// and generic lists: of its own interface, of type parameters and of an array. The Zoo types stand
// first here, so that the compiler puts them after the Sample ones.
using System;
using System.Collections.Generic;

namespace Zoo
{
    public interface IAnimal
    {
        string Name();
    }

    public class Cat : IAnimal
    {
        public string Name()
        {
            return "cat";
        }
    }

    public static class Keeper<T>
    {
        public static string Names()
        {
            List<IAnimal> animals = new List<IAnimal>();
            animals.Add(new Cat());
            string names = "";
            foreach (IAnimal animal in animals)
            {
                names += animal.Name();
            }
            return names;
        }

        public static int Count<U>(T[] animals, U[] others)
        {
            return new List<T>(animals).Count + new List<U>(others).Count + new List<int[]>().Count;
        }
    }
}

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
