using System;
using UnityEngine;

// What Unity itself would do: load the game's scene (the root prefab) and run its frames.
UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Game"));
Engine.Run(Console.In, Console.Out);
