using System;
using Example;

EditorHost.LoadEditor();
EditorHost.EnterPlayMode();
Console.WriteLine(EditorHost.Status());

string line;
while ((line = Console.ReadLine()) != null)
{
    if (string.IsNullOrWhiteSpace(line))
        continue;

    try
    {
        EditorHost.Input(line);
        Console.WriteLine(EditorHost.Status());
    }
    catch (Exception e) when (e is InvalidOperationException or FormatException)
    {
        Console.WriteLine($"Unknown input '{line}': type an action (Move, Look, Jump, Crouch, Walk, Interact, Clean) and its value");
    }
}
