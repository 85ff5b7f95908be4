using System;

// The start: does Unity's part (builds the first scene, runs the frame loop, feeds typed input).
public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("host: starting");
        return 0;
    }
}
