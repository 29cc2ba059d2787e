using System;
using System.IO;
using System.Linq;

using Taldaro.Logger.Core;

namespace LoggerExample
{
    /// <summary>
    /// Starts the log on a folder, logs a few events at two levels, stops the log and prints
    /// the lines of the file it wrote. Usage: LoggerExample.exe folder
    /// </summary>
    public static class Program
    {
        public static int Main(string[] theArguments)
        {
            if (theArguments.Length != 1) { Console.WriteLine("Usage: LoggerExample.exe folder"); return 1; }
            string aFolder = Path.GetFullPath(theArguments[0]);

            Logger.Start(new FileLogWriter(aFolder));
            Console.WriteLine("Log started on " + aFolder);
            Logger.LogEvent(LogLevels.Normal, "{5C0E2F1A-3B7D-4E8A-9F21-6D4B8C0A1E37}", 1, "Example", "Program started");
            Logger.LogEvent(LogLevels.Normal, "{5C0E2F1A-3B7D-4E8A-9F21-6D4B8C0A1E37}", 2, "Example", "Reading the order", "order 42");
            Logger.LogEvent(LogLevels.Error, "{9A1B3C5D-7E9F-4A2B-8C4D-6E8F0A2B4C6D}", 3, "Example", "Order not found", "order 42", "customer 7");
            Logger.Stop();
            Console.WriteLine("Log stopped");

            // The file is named by its creation time, so the newest name is the file of this run.
            string aFile = Directory.GetFiles(aFolder, "*.log").Max();
            Console.WriteLine("File " + aFile + ":");
            using (StreamReader aReader = new StreamReader(new FileStream(aFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                string aLine;
                while ((aLine = aReader.ReadLine()) != null)
                {
                    Console.WriteLine("  " + aLine);
                }
            }
            return 0;
        }
    }
}
