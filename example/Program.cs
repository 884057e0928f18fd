// Does the engine's part of starting the script: sets the map variables given as name=value
// arguments, calls Main() and prints every call the script made of the engine, one a line.
using System;

RMScript script = new RMScript();
foreach (string arg in args)
{
    string[] parts = arg.Split('=', 2);
    RandomMap.Variables[parts[0]] = parts.Length > 1 ? parts[1] : "";
}
script.Main();
foreach (string call in RandomMap.Calls)
{
    Console.WriteLine(call);
}
