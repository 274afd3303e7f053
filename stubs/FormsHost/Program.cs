// Stand-in for the phone platform that hosts the Xamarin.Forms app, and the program's start:
// commands, one a line, from the file named as the argument, else from standard input.
using System;
using System.IO;

namespace FormsHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            TextReader input;
            try
            {
                input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
            }
            catch (IOException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }

            using (input)
            using (var host = Host.Start(Console.Out))
            {
                string line;
                while ((line = input.ReadLine()) != null)
                    host.Execute(line);
            }
            return 0;
        }
    }
}
