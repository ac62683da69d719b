/*
 * Drives the game from the console. It loads two scenes, enters play mode, and then passes each
 * typed line to EditorHost.Input and prints the status that results.
 */
using System;
using Example;

EditorHost.LoadEditor("Infrastructure/Bootstrap", "Scenes/TestingLevel");
EditorHost.EnterPlayMode();
Console.WriteLine(EditorHost.Status());

string line;
while ((line = Console.ReadLine()) != null)
{
    try
    {
        EditorHost.Input(line);
        Console.WriteLine(EditorHost.Status());
    }
    catch (Exception e) when (e is InvalidOperationException or FormatException or IndexOutOfRangeException)
    {
        // A blank line fails at words[0], and a non-numeric value fails in float.Parse; both end
        // up here.
        Console.WriteLine("Type a Player action and its value, e.g. Move 0 1");
    }
}
