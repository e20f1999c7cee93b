/*
 * Drives an AR viewer screen: it draws a full-screen backdrop and texture buttons with IMGUI,
 * sized from the screen dimensions, and handles taps on them on each GUI pass. Meanwhile Update
 * raycasts taps into the 3D scene and maps tagged objects to full-screen movies or web pages. The
 * device camera stays stopped behind an instruction panel until its go button calls LaunchAR. A
 * shared flag, cleared by a delayed ReleaseButtons call, blocks further button taps for
 * buttonsTimeReleaser seconds. Movies switch the screen to landscape, and resuming the app
 * restores portrait and clears the flash flag.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// Chooses which clip PlayVideo plays; Update maps the tags of tapped scene objects to some of
/// these values.
/// </summary>
public enum Video {Zenvafen, CampNou, Montjuic, SagradaFamilia, TorreAgbar};

public class Zenvafen : MonoBehaviour {
	
	//<START> Variables declaration for setting up stuff in the inspector:
	public Texture touchModelButton;
	public Texture backgroundFullScreen;
	public Texture backgroundRenderMode;
	public Texture flashButton;	Rect flashRect;
	public Texture cameraButton;Rect cameraRect;
	public Texture languageButton;Rect languageRect;
	public Texture buyButton;Rect buyRect;
	public Texture instruction1;Rect instruction1Rect;
	public Texture instruction2;Rect instruction2Rect;
	public Texture goButton;Rect goButtonRect;
	public Texture spanish;Rect spanishRect;
	public Texture english;Rect englishRect;
	bool showLanguage = false;
	/// <summary>
	/// Vertical margin in thousandths of screen height, measured from the top for the touch-model
	/// button and from the bottom for the button row.
	/// </summary>
	public float xOffeset;
	public float yOffeset;
	public bool isVisible;
	/// <summary>
	/// Base size in thousandths of screen width; OnGUI scales it into fixedButtonSize on every
	/// pass.
	/// </summary>
	public float buttonSize = 128f;
	public float languageButtonSize;
	/// <summary>
	/// Distance of each language button from the quarter-height line, in thousandths of screen
	/// height.
	/// </summary>
	public float yLanguageOffest;
	private float fixedLanguageButtonSize;
	[HideInInspector]
	public Video video = new Video();
	//<END> Variables declaration for setting up stuff in the inspector:

	//<START> Variables for setting up buttons logic and extra data:
	float fixedButtonSize;
	float mainButtonWidth;
	public AudioClip cameraClickSound;
	Rect touchModelRect;
	[HideInInspector]
	public bool mFlashEnabled = false;
	[HideInInspector]
	public bool wasAnyButtonRecentlyTouched = false;
	[HideInInspector]
	public float buttonsTimeReleaser = 0.6f;
	[HideInInspector]
	public bool isInverted = false;
	[HideInInspector]
	public bool isLandscapeRight = false;
	/// <summary>
	/// Number for the next screenshot, kept in PlayerPrefs so numbering continues across launches;
	/// GetInt yields 0 when the key is unset.
	/// </summary>
	int pictureCount;
	//<END> Variables for setting up buttons logic and extra data:

	//<START STUFF>:
	bool instructions = true;
	
	/// <summary>
	/// Stops the camera so it is not running behind the instructions; LaunchAR starts it again.
	/// </summary>
	void Start(){
		//Stop camera until instructions are still visible:
		CameraDevice.Instance.Stop();
		//Store picture count in a variable:
		pictureCount = PlayerPrefs.GetInt("PictureCount");
	}
	//<END STUFF>:
	
	void Update(){
		//Quit application if back button is pressed:
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();		
		}
		//Deal with model clicking stuff:
		if (Input.GetMouseButtonDown (0)) {
			// Casts a ray from the tapped screen point into the scene; the first tag that matches
			// decides the action, and each return skips the remaining checks.
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit)) {
				if(hit.transform.CompareTag("Zenvafen")){
					PlayVideo (Video.Zenvafen);
					return;
				}
				if(hit.transform.CompareTag("CampNou")){
					PlayVideo (Video.CampNou);
					return;
				}
				if(hit.transform.CompareTag("SagradaFamilia")){
					PlayVideo (Video.SagradaFamilia);
					return;
				}
				if(hit.transform.CompareTag("TorreAgbar")){
					PlayVideo (Video.TorreAgbar);
					return;
				}
				if(hit.transform.CompareTag("FormulaJoven")){
					Application.OpenURL ("http://www.store.example/tienda/moda/facet/facetGlossary.jsp?search=busqueda&question=formula+joven");
					return;
				}
				if(hit.transform.CompareTag("EmidioTucci")){
					Application.OpenURL ("http://www.store.example/tienda/moda/facet/facetGlossary.jsp?search=busqueda&question=emidio+tucci");
					return;
				}
				if(hit.transform.CompareTag("ObraVel")){
					Application.OpenURL ("http://www.store.example");
					return;
				}
				if(hit.transform.CompareTag("CNH_Movil")){
					Screen.orientation = ScreenOrientation.LandscapeRight;
					// This clip is played directly rather than through PlayVideo, but it is
					// likewise switched to landscape first.
					Handheld.PlayFullScreenMovie("CNH_Movil.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
					return;
				}
			}
		}
		
	}
	
	void OnGUI(){
		//Some stuff for setting up buttons dynamically for any screen:
		mainButtonWidth = fixedButtonSize*2 *2;
		fixedButtonSize = buttonSize*(Screen.width/1000f);
		fixedLanguageButtonSize = languageButtonSize * (Screen.width / 1000f);
		//<START BUTTONS DEFINITION>:
		//Background:
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), backgroundRenderMode);
		//Touch Model button locator:
		touchModelRect = new Rect(Screen.width/2f-mainButtonWidth/2, yOffeset*(Screen.height/1000f), mainButtonWidth, fixedButtonSize);
		//Flash buttton locator:
		flashRect = new Rect(Screen.width/10f*1 , Screen.height - fixedButtonSize - yOffeset*(Screen.height/1000f), fixedButtonSize, fixedButtonSize);
		//Camera buttton locator:
		cameraRect = new Rect(Screen.width/10f*3 , Screen.height - fixedButtonSize - yOffeset*(Screen.height/1000f), fixedButtonSize, fixedButtonSize);
		//Language buttton locator:
		languageRect = new Rect(Screen.width/10f*5 , Screen.height - fixedButtonSize - yOffeset*(Screen.height/1000f), fixedButtonSize, fixedButtonSize);
		//Buy buttton locator:
		buyRect = new Rect(Screen.width/10f*7 , Screen.height - fixedButtonSize - yOffeset*(Screen.height/1000f), fixedButtonSize, fixedButtonSize);
		//English and spanish buttons locator if language button is touched:
		spanishRect = new Rect(Screen.width/2 - fixedLanguageButtonSize/2, Screen.height/4 - Screen.height/1000f*yLanguageOffest, fixedLanguageButtonSize, fixedLanguageButtonSize/2/2);
		// Spanish sits above and English below the quarter-height line, each offset by
		// yLanguageOffest thousandths of the height; each button is a quarter as tall as it is
		// wide.
		englishRect = new Rect(Screen.width/2 - fixedLanguageButtonSize/2, Screen.height/4 + Screen.height/1000f*yLanguageOffest, fixedLanguageButtonSize, fixedLanguageButtonSize/2/2);
		
		//Buttons for AR instructions:
		if (instructions) {
			// The instruction panels are centered and half as tall as they are wide; the go button
			// is aligned to the panel's right edge.
			instruction1Rect = new Rect(Screen.width/2 - fixedLanguageButtonSize/2, 0, fixedLanguageButtonSize, fixedLanguageButtonSize/2);	
			instruction2Rect = new Rect(Screen.width/2 - fixedLanguageButtonSize/2, Screen.height/5*2 - fixedLanguageButtonSize/4, fixedLanguageButtonSize, fixedLanguageButtonSize/2);	
			goButtonRect = new Rect((Screen.width/2 + fixedLanguageButtonSize/2) - fixedButtonSize, Screen.height/5*3.2f - fixedLanguageButtonSize/4, fixedButtonSize, fixedButtonSize);
			GUI.DrawTexture (instruction1Rect, instruction1);
			GUI.DrawTexture (instruction2Rect, instruction2);
			GUI.DrawTexture (goButtonRect, goButton);
		}
		//<END BUTTONS DEFINITION>:
		
		//Show language buttons when language button is clicked:
		if (showLanguage) {
			GUI.DrawTexture(spanishRect, spanish);
			GUI.DrawTexture(englishRect, english);
		}
		//Show Target vidible or not(isVisible boolean):
		if (isVisible) {
			// The touch-model prompt is drawn only while isVisible is true.
			GUI.DrawTexture(touchModelRect, touchModelButton);
		}
		//Draw always the main buttons:
		GUI.DrawTexture(flashRect, flashButton);
		GUI.DrawTexture(cameraRect, cameraButton);
		GUI.DrawTexture(languageRect, languageButton);
		GUI.DrawTexture(buyRect, buyButton);
		
		//<START CLIKING LOGIC FOR ALL BUTTONS>:
		if (Input.GetMouseButtonDown (0)) {
			// OnGUI can run several times in one frame, and each run sees the same mouse-down; the
			// flag set on a hit stops repeat handling until ReleaseButtons runs, 0.6 seconds later
			// by default.
			if (wasAnyButtonRecentlyTouched) {
				return;
			}
			
			// The go button is tested first and only while the instructions show, so a tap on it
			// returns before any button beneath the panel is checked.
			if(instructions && goButtonRect.Contains(MousePosition())){
				LaunchAR();
				wasAnyButtonRecentlyTouched = true;
				Invoke("ReleaseButtons", buttonsTimeReleaser);
				return;
			}
			//Play the camera click sound when the camera button is clicked:
			if (cameraRect.Contains(MousePosition())) {
				wasAnyButtonRecentlyTouched = true;
				Invoke("ReleaseButtons", buttonsTimeReleaser);
				// Camera.main needs an AudioSource component to play this click sound.
				Camera.main.audio.PlayOneShot(cameraClickSound);
				SaveScreenshotToSDCard();
				return;
			}
			//Turn on/off the flash when the flash button is clicked:
			if (flashRect.Contains(MousePosition()) && mFlashEnabled) {
				mFlashEnabled = false;
				CameraDevice.Instance.SetFlashTorchMode(false);
				wasAnyButtonRecentlyTouched=true;
				Invoke("ReleaseButtons", buttonsTimeReleaser);
				return;
			}
			if ( flashRect.Contains(  MousePosition()) && !mFlashEnabled) {
				// The flag takes the call's result, so it stays false if the torch could not be
				// switched on.
				mFlashEnabled = CameraDevice.Instance.SetFlashTorchMode(true);
				wasAnyButtonRecentlyTouched=true;
				Invoke("ReleaseButtons", buttonsTimeReleaser);
				return;
			}
			//Show language buttons when language button is clicked:
			if (languageRect.Contains (MousePosition())) {
				
				showLanguage = true;
				wasAnyButtonRecentlyTouched=true;
				Invoke("ReleaseButtons", buttonsTimeReleaser);
				return;
			}
			//Change language set language:
			if (showLanguage) {
				//Spanish to default:
				if (spanishRect.Contains(MousePosition())){
					showLanguage = false;
					// Persists the choice under the Language key and hides the choices.
					PlayerPrefs.SetString("Language", "Spanish");
					wasAnyButtonRecentlyTouched=true;
					Invoke("ReleaseButtons", buttonsTimeReleaser);
					return;
				}
				//English to default:
				if (englishRect.Contains(MousePosition())){
					showLanguage = false;
					PlayerPrefs.SetString("Language", "English");
					wasAnyButtonRecentlyTouched=true;
					Invoke("ReleaseButtons", buttonsTimeReleaser);
					return;
				}
			}
			
			//Open the buy page:
			if (buyRect.Contains(MousePosition())) {
				Application.OpenURL("http://vendor.example");
				wasAnyButtonRecentlyTouched=true;
				Invoke("ReleaseButtons", buttonsTimeReleaser);
				return;
			}
		}
		//<END CLIKING LOGIC FOR ALL BUTTONS>:
	}
	
	void OnApplicationPause(bool pause){ 
		// On resume, the flash flag is cleared and portrait is restored, undoing the landscape
		// orientation set for movies.
		if (!pause) {
			mFlashEnabled = false;
			
			if(Screen.orientation != ScreenOrientation.Portrait){
				Screen.orientation = ScreenOrientation.Portrait;
			}
			
		}

	}
	
	void OnApplicationFocus(bool focus){ 
		if (focus) {
			// Regaining focus also clears the flash flag, without calling the camera device.
			mFlashEnabled = false;
			
		}
	}

	//Video Playing Function:
	public void PlayVideo(Video video){
		// Every case clears the flash flag, turns the screen to landscape right and plays the
		// named clip full screen; CancelOnInput lets a tap stop the clip.
		switch(video){
		case Video.Zenvafen:
			mFlashEnabled = false;
			Screen.orientation = ScreenOrientation.LandscapeRight;
			Handheld.PlayFullScreenMovie("Zenvafen.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
			break;
		case Video.CampNou:
			mFlashEnabled = false;
			Screen.orientation = ScreenOrientation.LandscapeRight;
			Handheld.PlayFullScreenMovie("Camp Nou.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
			break;
		case Video.Montjuic:
			mFlashEnabled = false;
			Screen.orientation = ScreenOrientation.LandscapeRight;
			Handheld.PlayFullScreenMovie("Montjuic.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
			break;
		case Video.SagradaFamilia:
			mFlashEnabled = false;
			Screen.orientation = ScreenOrientation.LandscapeRight;
			Handheld.PlayFullScreenMovie("Sagrada Familia.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
			break;
		case Video.TorreAgbar:
			mFlashEnabled = false;
			Screen.orientation = ScreenOrientation.LandscapeRight;
			Handheld.PlayFullScreenMovie("Torre Agbar.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
			break;
		}
	}
	
	
	public Vector3 MousePosition(){
		//Correction of mouse Position stuff:
		return new Vector3(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 0); 
	}
	
	void ReleaseButtons(){
		// Runs through Invoke after buttonsTimeReleaser seconds so buttons accept taps again.
		wasAnyButtonRecentlyTouched = false;
	}
	
	public string SaveScreenshotToSDCard(){
		Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		// Reads the whole screen into the texture for PNG encoding; the texture is destroyed once
		// it has been encoded.
		screenTexture.ReadPixels(new Rect(0, 0,Screen.width, Screen.height), 0, 0);
		byte[] dataToSave = screenTexture.EncodeToPNG();
		Destroy (screenTexture);
		// Files are named Picture N.png in the persistent data folder, e.g. Picture 3.png when
		// pictureCount is 3; the count is raised and saved only after the write returns.
		string destination =  Path.Combine(Application.persistentDataPath, "Picture " + pictureCount.ToString()+ ".png");
		File.WriteAllBytes(destination, dataToSave);
		pictureCount++;
		PlayerPrefs.SetInt("PictureCount", pictureCount);
		return destination;
	}
	public void LaunchAR(){
		// Hides the instructions and restarts the camera that Start stopped.
		instructions = false;
		CameraDevice.Instance.Start();
	}
}
