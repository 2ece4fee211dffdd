/*
 * Runs each Formatter method once on command-line input and prints every result on its own line,
 * ending with the text transformed by the key and then turned back with the same key.
 */
using System;
using System.Globalization;

namespace ValdaRix.Utilities
{
    // Usage: dotnet run --project example -- NAME TIME DATE TEXT KEY
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Any missing argument throws IndexOutOfRangeException before anything is printed.
            string name = args[0];
            string time = args[1];
            // The invariant culture makes the date parse the same on any machine locale; an
            // unreadable date throws FormatException.
            DateTime date = DateTime.Parse(args[2], CultureInfo.InvariantCulture);
            string text = args[3];
            string key = args[4];

            Console.WriteLine(Formatter.ExtractLastName(name));
            Console.WriteLine(Formatter.ExtractFirstName(name));
            Console.WriteLine(Formatter.PersonNameForDisplay(name, true));
            Console.WriteLine(Formatter.PersonNameForDisplay(name, false));
            Console.WriteLine(Formatter.DisplayTime(time));
            Console.WriteLine(Formatter.DisplayDate(date));
            string transformed = Formatter.DisplayToTransform(text, key);
            Console.WriteLine(transformed);
            Console.WriteLine(Formatter.TransformToDisplay(transformed, key));
        }
    }
}
