/*
 * The start: shows the splash, builds the scene and runs one frame, then runs one typed command a
 * line until the input ends (see README).
 */
using System;
using UnityEngine;

Scene.Build();
Host.Frame();
string line;
while ((line = Console.ReadLine()) != null)
{
	Scene.Command(line);
}
