//Stand-in for Vuforia's AR camera device: there is no camera here, it keeps and prints the state a phone would show.
using System;

public class CameraDevice {
	public static CameraDevice Instance = new CameraDevice();
	bool running;

	public void Start(){ running = true; Console.WriteLine("camera: on"); }
	public void Stop(){ running = false; Console.WriteLine("camera: off"); }
	//The torch can be lit only while the camera runs:
	public bool SetFlashTorchMode(bool on){
		if (on && !running) {
			return false;
		}
		Console.WriteLine("torch: " + (on ? "on" : "off"));
		return true;
	}
}
