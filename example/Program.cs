using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using ParametersManager.Architecture;

namespace Example
{
    /// <summary>
    /// Starts the states synchronization service as the host does, then plays a scenario file against the drive.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Plays the scenario file given as argument, a line at a time: "NAME=value" (decimal or 0x hex) sets the
        /// drive register of that parameter; "sync" runs one pass and prints its result and each model value that
        /// changed since the last print; "disconnect" and "connect" act on the drive; a line starting with '#' is
        /// printed as it is.
        /// </summary>
        /// <param name="args">The path of the scenario file.</param>
        /// <returns>0 when the scenario was played.</returns>
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Example <scenario file>");
                return 2;
            }

            ExampleHost host = new ExampleHost();
            Dictionary<string, string> printedValues = new Dictionary<string, string>();
            _PrintChangedValues(host, printedValues, false);

            host.Service.BeforeExecute();
            host.Service.Start();
            foreach (string line in File.ReadAllLines(args[0]))
            {
                string command = line.Trim();
                int separator = command.IndexOf('=');
                if (command.Length == 0)
                {
                    continue;
                }
                else if (command.StartsWith("#", StringComparison.Ordinal))
                {
                    Console.WriteLine(command);
                }
                else if (command == "sync")
                {
                    Console.WriteLine("sync: " + host.Service.Synchronize());
                    _PrintChangedValues(host, printedValues, true);
                }
                else if (command == "disconnect")
                {
                    host.Drive.Disconnect();
                }
                else if (command == "connect")
                {
                    host.Drive.Connect();
                }
                else if (separator > 0)
                {
                    string value = command.Substring(separator + 1).Trim();
                    host.SetRegister(command.Substring(0, separator).Trim(), value.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                        ? ushort.Parse(value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)
                        : ushort.Parse(value, CultureInfo.InvariantCulture));
                }
                else
                {
                    Console.Error.WriteLine("unknown line: " + line);
                    return 1;
                }
            }

            host.Service.Stop();
            return 0;
        }

        /// <summary>
        /// Prints each model value that changed since the last print, its path given from the model on.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="printedValues">The values last printed, by attribute full path.</param>
        /// <param name="print">false to only take the values.</param>
        private static void _PrintChangedValues(ExampleHost host, IDictionary<string, string> printedValues, bool print)
        {
            foreach (string attributeFullPath in host.AttributeFullPaths)
            {
                string value = ElementPath.GetExistingAttribute(attributeFullPath, host.Kernel).AsString();
                string printedValue;
                if (printedValues.TryGetValue(attributeFullPath, out printedValue) && printedValue == value)
                {
                    continue;
                }

                printedValues[attributeFullPath] = value;
                if (print)
                {
                    Console.WriteLine("  " + attributeFullPath.Substring(attributeFullPath.IndexOf("|MDL#", StringComparison.Ordinal) + 1) + " = " + value);
                }
            }
        }
    }
}
