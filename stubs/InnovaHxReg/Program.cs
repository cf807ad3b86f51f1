// STAND-IN: replaces the outside help registration tool InnovaHxReg.exe, which cannot be had here.
// It takes the calls the setup actions make: /R (register) or /U (unregister) of a namespace (/N), a
// title (/T) or a plug-in (/P), with name:value options, keeps the registrations one per line in
// InnovaHxReg/registrations.txt of the user's local application data, and prints what it did.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

static class InnovaHxReg
{
    static int Main(string[] args)
    {
        Dictionary<string, string> options = args.Where(a => a.Contains(":"))
            .ToDictionary(a => a.Substring(1, a.IndexOf(':') - 1).ToLowerInvariant(), a => a.Substring(a.IndexOf(':') + 1));
        bool register = args.Contains("/R");
        string entry;
        if (args.Contains("/N"))
            entry = "namespace " + options["namespace"];
        else if (args.Contains("/T"))
            entry = "title " + options["namespace"] + " " + options["id"] + " " + options["langid"];
        else if (args.Contains("/P"))
            entry = "plug-in " + options["namespace"] + " into " + options["productnamespace"];
        else
        {
            Console.WriteLine("InnovaHxReg: usage: /R|/U /N|/T|/P name:value ...");
            return 2;
        }

        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "InnovaHxReg");
        Directory.CreateDirectory(folder);
        string file = Path.Combine(folder, "registrations.txt");
        List<string> registrations = File.Exists(file) ? File.ReadAllLines(file).ToList() : new List<string>();
        if (register == registrations.Contains(entry))
        {
            Console.WriteLine("InnovaHxReg: " + entry + (register ? " is already registered" : " is not registered"));
            return 1;
        }
        if (register)
            registrations.Add(entry);
        else
            registrations.Remove(entry);
        File.WriteAllLines(file, registrations);
        Console.WriteLine("InnovaHxReg: " + (register ? "registered " : "unregistered ") + entry);
        return 0;
    }
}
