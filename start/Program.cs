using System;
using UnityEngine;

/// <summary>
/// Starts the scene as the engine would, then reads one command a line until quit or the end of
/// input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Scene.Load();
        Engine.Frame();
        Console.WriteLine(Host.Screen());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine(Host.Execute(line));
        }
    }
}
