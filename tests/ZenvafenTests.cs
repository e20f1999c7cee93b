/*
 * Runs the built example as a child dotnet process in a fresh temporary folder, types the given
 * command lines into its standard input, and checks the lines it prints and the files it saves
 * under that folder's data directory. Run feeds every line at once and returns the whole output
 * after the process exits. Lines then picks out the printed lines that start with a given prefix.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

//Types lines into the example as a user would, and reads what the app printed or saved.
public class ZenvafenTests {
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own empty folder. Prefs and
	/// pictures carry over only between Run calls made inside one test.
	/// </summary>
	string folder = Directory.CreateTempSubdirectory().FullName;

	string Run(params string[] lines){
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true };
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Zenvafen.dll"));
		Process app = Process.Start(start);
		app.StandardInput.Write(string.Join("\n", lines) + "\n");
		// Closing standard input makes Console.ReadLine return null after the last line, which
		// ends the example's loop; without it the process would keep waiting for input and
		// ReadToEnd would not return.
		app.StandardInput.Close();
		string output = app.StandardOutput.ReadToEnd();
		app.WaitForExit();
		return output;
	}

	static string[] Lines(string output, string prefix){
		return output.Split('\n').Where(line => line.StartsWith(prefix)).ToArray();
	}

	[Fact]
	public void StartShowsInstructionsWithCameraOffAndGoStartsTheCamera(){
		string[] lines = Run("tap 530 523").Split('\n');
		Assert.Equal("camera: off", lines[0]);
		Assert.StartsWith("screen: backgroundRenderMode instruction1 instruction2 goButton flashButton", lines[1]);
		Assert.Equal("camera: on", lines[2]);
		Assert.StartsWith("screen: backgroundRenderMode flashButton cameraButton languageButton buyButton;", lines[3]);
	}

	[Fact]
	public void TrackedModelPlaysItsVideoInLandscapeAndResumeBringsBackPortrait(){
		string output = Run("found", "tap 90 260", "wait 1", "tap 630 380", "pause", "resume");
		Assert.Contains("orientation: LandscapeRight\nmovie: Zenvafen.mp4\n", output);
		Assert.Contains("orientation: LandscapeRight\nmovie: CNH_Movil.mp4\n", output);
		Assert.EndsWith("orientation: Portrait", Lines(output, "orientation:").Last());
	}

	[Fact]
	public void ModelsAnswerAndTheHintShowsOnlyWhileTracked(){
		string output = Run("tap 90 380", "found", "tap 90 380", "lost", "wait 1", "tap 90 260");
		Assert.Equal(new[] {"open: http://www.store.example/tienda/moda/facet/facetGlossary.jsp?search=busqueda&question=formula+joven"}, Lines(output, "open:"));
		Assert.DoesNotContain("movie:", output);
		// There are seven screen lines: one for the starting "wait 0.1" and one for each of the
		// six commands.
		Assert.Equal(new[] {false, false, true, true, false, false, false}, Lines(output, "screen:").Select(screen => screen.Contains("touchModelButton")));
	}

	[Fact]
	public void FlashLightsAndPutsOutTheTorchOnlyWhileTheCameraRuns(){
		string output = Run("tap 118 110", "wait 0.7", "tap 530 523", "wait 0.7", "tap 118 110", "wait 0.7", "tap 118 110");
		Assert.Equal(new[] {"camera: off", "camera: on", "torch: on", "torch: off"}, output.Split('\n').Where(line => line.StartsWith("camera:") || line.StartsWith("torch:")));
	}

	[Fact]
	public void CameraButtonClicksAndSavesNumberedPicturesAcrossRestarts(){
		Assert.Equal(2, Lines(Run("tap 262 110", "wait 0.7", "tap 262 110"), "sound: cameraClickSound").Length);
		Run("tap 262 110");
		// The second Run reuses the same folder, so the names go on from the first run's two
		// pictures to Picture 2.
		Assert.Equal(new[] {"Picture 0.png", "Picture 1.png", "Picture 2.png"}, Directory.GetFiles(Path.Combine(folder, "data"), "*.png").Select(Path.GetFileName).OrderBy(name => name));
		//A PNG of 720 by 1280:
		byte[] png = File.ReadAllBytes(Path.Combine(folder, "data", "Picture 2.png"));
		Assert.Equal(new byte[] {0x89, (byte)'P', (byte)'N', (byte)'G'}, png.Take(4));
		// Bytes 16 to 23 are the IHDR width and height as big-endian 32-bit numbers: 0,0,2,208 is
		// 2*256+208 = 720 and 0,0,5,0 is 5*256 = 1280.
		Assert.Equal(new byte[] {0, 0, 2, 208, 0, 0, 5, 0}, png.Skip(16).Take(8));
	}

	[Fact]
	public void LanguageButtonShowsTheLanguagesAndSavesTheChosenOne(){
		string output = Run("tap 406 110", "wait 0.7", "tap 360 1034", "wait 0.7", "tap 406 110", "wait 0.7", "tap 360 778");
		Assert.Contains("spanish english", Lines(output, "screen:")[1]);
		Assert.Equal(new[] {"pref: Language=Spanish", "pref: Language=English"}, Lines(output, "pref:"));
		Assert.DoesNotContain("spanish", Lines(output, "screen:").Last());
		Assert.Contains("Language=English", File.ReadAllLines(Path.Combine(folder, "data", "prefs.txt")));
	}

	[Fact]
	public void BuyOpensTheVendorPageAndASecondTapWithinTheReleaseIsIgnored(){
		string output = Run("tap 550 110", "tap 550 110", "wait 0.7", "tap 550 110");
		Assert.Equal(new[] {"open: http://vendor.example", "open: http://vendor.example"}, Lines(output, "open:"));
	}

	[Fact]
	public void BackQuits(){
		Assert.EndsWith("quit\n", Run("back", "tap 530 523"));
	}

	[Fact]
	public void MovingObjectSlidesWhileTrackedAndReturnsToItsStart(){
		string[] screens = Lines(Run("wait 1", "found", "wait 1", "wait 4.5", "lost"), "screen:");
		Assert.Equal(new[] {"(100, 1200, 10)", "(100, 1200, 10)", "(102, 1200, 10)", "(122, 1200, 10)", "(110, 1200, 10)", "(100, 1200, 10)"}, screens.Select(screen => screen.Substring(screen.IndexOf('('))));
	}
}
