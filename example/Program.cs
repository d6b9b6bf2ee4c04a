using System;
using UnityEngine;

// The start: a console host in the engine's place. Scenes are not written, so a loaded scene is one
// root object named like the scene, carrying the game's component of that name.
static class Program
{
	static void Main()
	{
		EngineHost.SceneLoader = name => {
			Console.WriteLine("{0,6:0.00} s  loaded {1}", Time.time, name);
			Type type = typeof(First).Assembly.GetType(name);
			GameObject root = new GameObject(name);
			if(type != null) {
				root.AddComponent(type);
			}
		};
		Application.LoadLevel("First");
		while(Application.loadedLevelName != "Title") {
			EngineHost.Step(1f / 60f);
		}
	}
}
