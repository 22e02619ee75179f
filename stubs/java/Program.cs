// Stand-in for the Java runtime and client (java.exe): reports the arguments it was started with
// on stdout, one line holding "WARN " and one other line on stderr, and exits 0. It pauses before
// each stream and before it exits, as a client that runs would, so that the launcher writes the
// entries of each stream to the event log apart from the others.
using System;
using System.Threading;

static class Program
{
    static int Main(string[] args)
    {
        Thread.Sleep(300);
        foreach (string arg in args)
            Console.WriteLine("arg: " + arg);
        Thread.Sleep(300);
        Console.Error.WriteLine("WARN stand-in java.exe reported its arguments");
        Console.Error.WriteLine("stand-in java.exe exits");
        Thread.Sleep(300);
        return 0;
    }
}
