// Stands in for the person's hands on the phone: `dotnet run --project stubs/Device -- --data DIR`
// installs the app on DIR (a new folder is a new install), starts it, then reads one command a line
// from standard input and prints each answer. The app's own console output goes to standard error.
using System;
using System.IO;

namespace Device
{
    static class Program
    {
        static int Main(string[] args)
        {
            string data = null;
            int? versionCode = null;
            string locale = "es_MX";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--version-code") versionCode = int.Parse(args[i + 1]);
                else if (args[i] == "--locale") locale = args[i + 1];
            }
            if (data == null)
            {
                Console.Error.WriteLine("usage: Device --data DIR [--locale es_MX] [--version-code N]");
                return 2;
            }
            TextWriter answers = Console.Out;
            Console.SetOut(Console.Error);
            using var phone = new Phone(data, locale);
            if (versionCode != null) phone.VersionCode = versionCode.Value;
            answers.WriteLine(phone.Launch());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                answers.WriteLine(phone.Run(line));
                answers.Flush();
                if (line.Trim() == "quit") break;
            }
            return 0;
        }
    }
}
