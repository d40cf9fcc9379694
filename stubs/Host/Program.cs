// Starts the stand-in phone (Phone.cs) and hands it each line typed on the console.
using System;

namespace CompressPDF.Host
{
    public static class Program
    {
        public static void Main()
        {
            var phone = Phone.Start();
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                phone.Enter(line).Wait();
        }
    }
}
