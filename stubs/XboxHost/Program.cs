// Stands in for the console's shell: the start command.
//   dotnet run --project stubs/XboxHost -- [--gamer NAME[:offline][:child][:private]]... [--init KEY=VALUE]... [--data DIR]
// then one command a line on standard input (see the README); the screen is printed after each.
using System;

namespace XboxHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (var shell = new Shell())
            {
                for (var i = 0; i + 1 < args.Length; i += 2)
                {
                    switch (args[i])
                    {
                        case "--gamer":
                            shell.Gamers.Add(args[i + 1]);
                            break;
                        case "--init":
                            var pair = args[i + 1].Split(new[] { '=' }, 2);
                            shell.InitParams[pair[0]] = pair.Length > 1 ? pair[1] : string.Empty;
                            break;
                        case "--data":
                            shell.DataFolder = args[i + 1];
                            break;
                        default:
                            Console.Error.WriteLine("unknown option " + args[i]);
                            return 2;
                    }
                }

                shell.Start();
                Console.WriteLine(shell.Screen());
                string line;
                while (!shell.Exited && (line = Console.ReadLine()) != null)
                {
                    Console.WriteLine(shell.Execute(line));
                    Console.Out.Flush();
                }

                return 0;
            }
        }
    }
}
