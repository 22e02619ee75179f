// Stand-in for the Java runtime and client (java.exe): reports the arguments it was started with
// on stdout, one line holding "WARN " and one other line on stderr, and exits 0.
using System;

static class Program
{
    static int Main(string[] args)
    {
        foreach (string arg in args)
            Console.WriteLine("arg: " + arg);
        Console.Error.WriteLine("WARN stand-in java.exe reported its arguments");
        Console.Error.WriteLine("stand-in java.exe exits");
        return 0;
    }
}
