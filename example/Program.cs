//The start: plays the host that the phone, Unity and Vuforia would be. It builds the scene that the scripts
//expect and turns typed lines into touches and frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class Program {
	static List<Collider> onTarget = new List<Collider>();

	//A model standing on the image target, with its box under a screen point:
	static GameObject Place(string name, float x, float y){
		GameObject model = new GameObject(name);
		model.tag = name;
		model.transform.position = new Vector3(x, y, 10);
		BoxCollider box = model.AddComponent<BoxCollider>();
		box.size = new Vector3(100, 100, 100);
		// Models start out of reach: taps pass through them until a found line enables the boxes.
		box.enabled = false;
		onTarget.Add(box);
		return model;
	}

	public static void Main(){
		//Main camera with the app's script, blank placeholders named after their fields:
		GameObject arCamera = new GameObject("ARCamera");
		Camera.main = arCamera.AddComponent<Camera>();
		arCamera.AddComponent<AudioSource>();
		Zenvafen app = arCamera.AddComponent<Zenvafen>();
		foreach (FieldInfo field in typeof(Zenvafen).GetFields().Where(field => field.FieldType == typeof(Texture))) {
			field.SetValue(app, new Texture { name = field.Name });
		}
		app.cameraClickSound = new AudioClip { name = "cameraClickSound" };
		app.yOffeset = 50;
		app.languageButtonSize = 600;
		app.yLanguageOffest = 100;
		string[] tags = {"Zenvafen", "CampNou", "SagradaFamilia", "TorreAgbar", "FormulaJoven", "EmidioTucci", "ObraVel", "CNH_Movil"};
		for (int i = 0; i < tags.Length; i++) {
			// Four to a row, 180 apart from x 90, rows 120 apart from y 260: EmidioTucci, the
			// sixth, stands at (270, 380).
			Place(tags[i], 90 + i % 4 * 180, 260 + i / 4 * 120);
		}
		stop mover = Place("Mover", 100, 1200).AddComponent<stop>();
		mover.speed = 2;
		mover.x = 100;
		mover.y = 1200;
		mover.z = 10;

		Engine.Send("Start");
		// One frame runs before any input, so the opening screen prints first.
		string line = "wait 0.1";
		do {
			string[] words = line.Split(' ');
			int frames = 1;
			switch (words[0]) {
			case "tap":
				Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
				// Frame clears the touch, so a tap is seen in one frame only.
				Input.touched = true;
				break;
			case "wait":
				// Ten frames a second: wait 0.7 runs 7 frames, and wait 0.04 rounds to none.
				frames = (int)Math.Round(float.Parse(words[1]) * 10);
				break;
			case "back":
				Input.key = KeyCode.Escape;
				break;
			//No frames run while the app is away:
			case "pause":
				Engine.Send("OnApplicationPause", true);
				Engine.Send("OnApplicationFocus", false);
				frames = 0;
				break;
			case "resume":
				Engine.Send("OnApplicationPause", false);
				Engine.Send("OnApplicationFocus", true);
				break;
			//The image target tracked or lost, as Vuforia's tracker does it:
			case "found":
			case "lost":
				app.isVisible = words[0] == "found";
				onTarget.ForEach(collider => collider.enabled = app.isVisible);
				break;
			default:
				Console.WriteLine("commands: tap X Y, wait S, back, pause, resume, found, lost");
				// Continue jumps to the loop condition, so no frame runs and no screen line
				// prints.
				continue;
			}
			for (; frames > 0 && !Application.quitting; frames--) {
				Engine.Frame();
			}
			if (Application.quitting) {
				return;
			}
			Console.WriteLine("screen: " + string.Join(" ", GUI.drawn.Select(texture => texture.name)) + "; moving object at " + mover.transform.position);
		} while ((line = Console.ReadLine()) != null);
	}
}
