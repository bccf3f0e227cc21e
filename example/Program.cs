// The start: builds the scene and runs the commands read from standard input, one a line.
using System;

Scene.Build();
for (string line; (line = Console.ReadLine()) != null;)
{
    string output = Scene.Run(line);
    if (output != null) Console.WriteLine(output);
}
