/*
 * Prints what an iniReader over the first argument returns for the second.
 */
using System;

namespace installZENDADOR
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine(new iniReader(args[0]).getResult(args[1]));
        }
    }
}
