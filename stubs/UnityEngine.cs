//Stand-in for the Unity 4 engine: only what the scripts and the example call. It renders nothing;
//what a phone would show or do is printed, one line each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public enum KeyCode {Escape};
	public enum ScreenOrientation {Portrait, LandscapeRight};
	public enum TextureFormat {RGB24};
	public enum FullScreenMovieControlMode {CancelOnInput};
	public enum FullScreenMovieScalingMode {AspectFill};

	public class HideInInspector : Attribute {}

	public struct Color {
		public static Color black;
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z){ this.x = x; this.y = y; this.z = z; }
		/// <summary>
		/// Unity prints each part with one decimal, as (100.0, 1200.0, 10.0); this stub prints
		/// plain floats, so whole numbers show as (100, 1200, 10).
		/// </summary>
		public override string ToString(){ return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height){ this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector3 point){
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}

	public struct Ray {
		public Vector3 origin;
	}

	public struct RaycastHit {
		public Transform transform;
	}

	public class Object {
		public string name;
		//The stand-in holds no native memory to free:
		public static void Destroy(Object obj){}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		List<Component> components = new List<Component>();
		/// <summary>
		/// Any string can be set as a tag in this stub, while Unity throws when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string name){
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}
		public T AddComponent<T>() where T : Component, new(){
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}
		public Collider collider { get { return GetComponent<Collider>(); } }
		internal IEnumerable<MonoBehaviour> scripts { get { return components.OfType<MonoBehaviour>(); } }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public AudioSource audio { get { return gameObject.GetComponent<AudioSource>(); } }
		public bool CompareTag(string tag){ return gameObject.tag == tag; }
	}

	public class Transform : Component {
		public Vector3 position;
		public void Translate(float x, float y, float z){
			position = new Vector3(position.x + x, position.y + y, position.z + z);
		}
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class BoxCollider : Collider {
		public Vector3 size;
	}

	public class AudioClip : Object {}

	public class AudioSource : Component {
		public void PlayOneShot(AudioClip clip){ Console.WriteLine("sound: " + clip.name); }
	}

	//Looks straight along +z, one world unit a pixel:
	public class Camera : Component {
		public static Camera main;
		public Ray ScreenPointToRay(Vector3 position){
			return new Ray { origin = new Vector3(position.x, position.y, transform.position.z) };
		}
	}

	public static class Physics {
		//Hits the nearest enabled box in front of the ray that lies under its point:
		public static bool Raycast(Ray ray, out RaycastHit hit){
			hit = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (GameObject obj in GameObject.all) {
				BoxCollider box = obj.collider as BoxCollider;
				Vector3 p = obj.transform.position;
				float distance = p.z - ray.origin.z;
				if (box != null && box.enabled && distance > 0 && distance < nearest
					&& Math.Abs(p.x - ray.origin.x) <= box.size.x / 2 && Math.Abs(p.y - ray.origin.y) <= box.size.y / 2) {
					nearest = distance;
					hit.transform = obj.transform;
				}
			}
			return hit.transform != null;
		}
	}

	public class MonoBehaviour : Component {
		internal static List<KeyValuePair<float, Action>> invokes = new List<KeyValuePair<float, Action>>();

		public void Invoke(string methodName, float time){
			invokes.Add(new KeyValuePair<float, Action>(Engine.time + time, () => Engine.Call(this, methodName)));
		}
	}

	//The host's side of the engine: messages by name and the frame loop.
	public static class Engine {
		internal static float time;

		internal static void Call(MonoBehaviour script, string message, params object[] args){
			MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null) {
				method.Invoke(script, args);
			}
		}
		public static void Send(string message, params object[] args){
			foreach (MonoBehaviour script in GameObject.all.SelectMany(obj => obj.scripts).ToList()) {
				Call(script, message, args);
			}
		}
		public static void Frame(){
			time += Time.deltaTime;
			Send("Update");
			foreach (KeyValuePair<float, Action> due in MonoBehaviour.invokes.Where(invoke => invoke.Key <= time).ToList()) {
				MonoBehaviour.invokes.Remove(due);
				due.Value();
			}
			//Layout, then repaint, as Unity calls OnGUI:
			Send("OnGUI");
			GUI.drawn.Clear();
			Send("OnGUI");
			Input.touched = false;
			Input.key = null;
		}
	}

	public static class Time {
		//Frames run 10 a second:
		public static float deltaTime = 0.1f;
	}

	public static class Input {
		public static Vector3 mousePosition;
		public static bool touched;
		public static KeyCode? key;
		public static bool GetMouseButtonDown(int button){ return button == 0 && touched; }
		public static bool GetKeyDown(KeyCode code){ return key == code; }
	}

	public static class Screen {
		/// <summary>
		/// The screen size is fixed at 720 by 1280 in this stub, while Unity reports the size of
		/// the real display.
		/// </summary>
		public static int width = 720, height = 1280;
		static ScreenOrientation current = ScreenOrientation.Portrait;
		public static ScreenOrientation orientation {
			get { return current; }
			set { current = value; Console.WriteLine("orientation: " + value); }
		}
	}

	public static class Application {
		public static bool quitting;
		public static string persistentDataPath { get { return Directory.CreateDirectory("data").FullName; } }
		public static void Quit(){ quitting = true; Console.WriteLine("quit"); }
		/// <summary>
		/// Unity hands the link to the system to open; this stub only prints it.
		/// </summary>
		public static void OpenURL(string url){ Console.WriteLine("open: " + url); }
	}

	//Kept as key=value lines in a file under persistentDataPath:
	public static class PlayerPrefs {
		static string file { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }
		static Dictionary<string, string> Load(){
			return File.Exists(file) ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => pair[1]) : new Dictionary<string, string>();
		}
		public static int GetInt(string key){
			string value;
			return Load().TryGetValue(key, out value) ? int.Parse(value) : 0;
		}
		public static void SetInt(string key, int value){ SetString(key, value.ToString()); }
		public static void SetString(string key, string value){
			Dictionary<string, string> prefs = Load();
			prefs[key] = value;
			File.WriteAllLines(file, prefs.Select(pair => pair.Key + "=" + pair.Value));
			Console.WriteLine("pref: " + key + "=" + value);
		}
	}

	public static class Handheld {
		/// <summary>
		/// This stub only prints the path and ignores the colour, control and scaling modes, while
		/// Unity plays the movie full screen over the app.
		/// </summary>
		public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode){
			Console.WriteLine("movie: " + path);
		}
	}

	public static class GUI {
		public static List<Texture> drawn = new List<Texture>();
		public static void DrawTexture(Rect position, Texture image){ drawn.Add(image); }
	}

	public class Texture : Object {}

	//Blank: the stand-in renderer draws no pixels to read.
	public class Texture2D : Texture {
		int width, height;
		public Texture2D(int width, int height, TextureFormat format, bool mipmap){ this.width = width; this.height = height; }
		public void ReadPixels(Rect source, int destX, int destY){}
		public byte[] EncodeToPNG(){
			MemoryStream png = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WritePng(new byte[width * height * 3], width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, png);
			return png.ToArray();
		}
	}
}
