// Stand-in for the Silverlight browser plug-in, on a console: it starts Tetris, then runs one command
// a line from standard input (click NAME, key KEY, type NAME TEXT, wait SECONDS, show) and prints the
// screen after each, until the input ends.
using System;

Plugin plugin = new Plugin();
plugin.Start();
Console.Write(plugin.Show());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim() != "")
        Console.Write(plugin.Run(line));
}
