/*
 * Turns touches on the in-game buttons and the pause popup into driving flags, layout changes and
 * saved settings. Awake fills PlayerPrefs defaults and reads sensitivity and sound. Start
 * subscribes down and up handlers to each collider and lays out the controls, after which the
 * touch handlers do all the work. Driving state lives in public bools (turn, accelerate, brake)
 * and the static isGearFwd. Pausing disables the in-game colliders, freezes time and stops the
 * gameplay stopwatch, and Continue reverses each of these. Awake needs popupSettings, arrMats and
 * trSteering assigned and an object named scriptObject, and Start needs SmoothFollow.target
 * already set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class controls : MonoBehaviour {

	public ObserverCollider[] allColliders;
	public ObserverCollider[] popupColliders;
	/// <summary>
	/// Static, so it outlives scene loads; Awake resets it to true so each scene starts in forward
	/// gear, and the gear button toggles it.
	/// </summary>
	public static bool isGearFwd = true;
	/// <summary>
	/// Set on touch down and cleared on touch up; pressing left clears right and accelerate clears
	/// brake, so after a press at most one of each pair is true.
	/// </summary>
	public bool isTurnLeft, isTurnRight, isAccelerate, isBrake;
	public Transform trAcc, trBrake, trLeft, trRight,trSteering,trGear,trSensitivityBar;
	/// <summary>
	/// Children of trSensitivityBar as returned by GetComponentsInChildren, which puts the bar's
	/// own Transform at index 0, so bar segment n sits at index n.
	/// </summary>
	private Transform[] trSensitivity;
	public GameObject popupSettings;
	private SteeringControl objStrControl;
	public float steeringSensitivityValue;
	/// <summary>
	/// Indexed by fixed slots: 0 and 1 for selected/unselected and sound on/off, 2 to 5 for the two
	/// side-button states, 6 and 7 for forward and reverse gear, so it needs at least eight
	/// entries.
	/// </summary>
	public Material[] arrMats;
	/// <summary>
	/// Sensitivity in steps of 0.5; cntSensitivity*2 is the number of lit bar segments, e.g. 2.5
	/// lights segments 1 to 5.
	/// </summary>
	private float cntSensitivity;
	private bool blnSound;
	private Car objCar;
	private gameplay objGamePlay;
	public Camera camGUI;

	private void Awake()
	{
		// Missing keys get defaults before anything reads them, so setControls sees steering
		// layout 2 on side 0 instead of GetInt's fallback of 0.
		if(!PlayerPrefs.HasKey("GameControl")){
			PlayerPrefs.SetInt("GameControl",2);
		}
		if(!PlayerPrefs.HasKey("GameControlSide")){
			PlayerPrefs.SetInt("GameControlSide",0);
		}
		objStrControl = trSteering.GetComponent<SteeringControl>();
		isGearFwd = true;

		if(!PlayerPrefs.HasKey("SteeringSensitivity")){
			PlayerPrefs.SetFloat("SteeringSensitivity",2.5f);
		}
		cntSensitivity = PlayerPrefs.GetFloat("SteeringSensitivity");
		steeringSensitivityValue = cntSensitivity;

		// GameSound gets no default here; an absent key reads as 0, which checkSound treats as
		// off.
		checkSound();

		objGamePlay = GameObject.Find("scriptObject").GetComponent<gameplay>();
	}

	void Start () {
		// SmoothFollow.target must already be assigned when Start runs; objCar is used by the
		// accelerate, release and pause handlers.
		objCar = SmoothFollow.target.GetComponent<Car>();
		// The two collider groups get separate handlers, so pausing can disable the in-game
		// buttons while the popup buttons stay live.
		foreach(ObserverCollider eachCollider in allColliders)
		{
			eachCollider.TouchDown += new ObserverColliderTouchEventHandler (processButtonsDown);
			eachCollider.TouchUp += new ObserverColliderTouchEventHandler (processButtonsUp);
		}
		foreach(ObserverCollider eachColliderPopup in popupColliders)
		{
			eachColliderPopup.TouchDown += new ObserverColliderTouchEventHandler (popupButtonsDown);
			eachColliderPopup.TouchUp += new ObserverColliderTouchEventHandler (popupButtonsUp);
		}
		// Lays out the buttons from the saved prefs once the subscriptions are in place.
		setControls();
	}

	void Update () {
	}

	/// <summary>
	/// Touch-down feedback for popup buttons: plays the click and shrinks the button with a zero
	/// tween time; the actual action runs on release in popupButtonsUp.
	/// </summary>
	public void popupButtonsDown(ObserverTouch source)
	{
		string name = source.TouchCollider.name;
		GameObject scaleObject = source.TouchCollider.gameObject;
		objGamePlay.auButton.Play(); 
		if(name == "btnContinue"){
			scaleAnim(scaleObject,new Vector3(2f,0.6f,1f),0.0f);
		}
		else if(name == "btnRestart"){
			scaleAnim(scaleObject,new Vector3(2f,0.6f,1f),0.0f);
		}
		else if(name == "btnHome"){
			scaleAnim(scaleObject,new Vector3(2f,0.6f,1f),0.0f);
		}
		else if(name == "btnLevels"){
			scaleAnim(scaleObject,new Vector3(2f,0.6f,1f),0.0f);
		}
		else if(name == "btnControl0"){
			scaleAnim(scaleObject,new Vector3(2f,0.6f,1f),0.0f);
		}
		else if(name == "btnControl1"){
			scaleAnim(scaleObject,new Vector3(2f,0.6f,1f),0.0f);
		}
		else if(name == "btnControl2"){
			scaleAnim(scaleObject,new Vector3(2f,0.6f,1f),0.0f);
		}
		else if(name == "btnSide0"){
			scaleAnim(scaleObject,new Vector3(1.85f,1.1f,1f),0.0f);
		}
		else if(name == "btnSide1"){
			scaleAnim(scaleObject,new Vector3(1.85f,1.1f,1f),0.0f );
		}
		else if(name == "btnsensitivityplus"){
			scaleAnim(scaleObject,new Vector3(0.5f,0.5f,1f),0.0f);
		}
		else if(name == "btnsensitivityminus"){
			scaleAnim(scaleObject,new Vector3(0.5f,0.5f,1f),0.0f);
		}
		else if(name == "btnSound"){
			scaleAnim(scaleObject,new Vector3(2f,0.6f,1f),0.0f);
		}
	}

	/// <summary>
	/// Popup actions run on release. Each branch restores the pressed button's size, then applies
	/// its effect; layout choices are saved to PlayerPrefs before setControls so it reads the new
	/// value.
	/// </summary>
	public void popupButtonsUp(ObserverTouch source)
	{
		string name = source.TouchCollider.name;
		GameObject scaleObject = source.TouchCollider.gameObject;
		if(name == "btnContinue"){
			scaleAnim(scaleObject,new Vector3(2.28f,0.66f,1f),0f);
			EnableColliders(true,allColliders);
			popupSettings.SetActive(false);
			// Undoes the pause: time runs again, and sound is restored only if the saved setting
			// is on, mirroring the check in the pause branch.
			Time.timeScale = 1;
			if(PlayerPrefs.GetInt("GameSound") == 1){
				objGamePlay.AllSoundOn();
			} 

			objGamePlay.stopWatch.Start();
		}
		else if(name == "btnRestart"){
			scaleAnim(scaleObject,new Vector3(2.28f,0.66f,1f),0f);
			SceneManager.LoadScene("gameplay");
		}
		else if(name == "btnHome"){
			scaleAnim(scaleObject,new Vector3(2.28f,0.66f,1f),0f);
			SceneManager.LoadScene("menu");
		}
		else if(name == "btnLevels"){
			scaleAnim(scaleObject,new Vector3(2.28f,0.66f,1f),0f);
			SceneManager.LoadScene("levelselection");
		}
		else if(name == "btnControl0"){
			scaleAnim(scaleObject,new Vector3(2.28f,0.66f,1f),0f);
			PlayerPrefs.SetInt("GameControl",0);
			setControls();
		}
		else if(name == "btnControl1"){
			scaleAnim(scaleObject,new Vector3(2.28f,0.66f,1f),0f);
			PlayerPrefs.SetInt("GameControl",1);
			setControls();
		}
		else if(name == "btnControl2"){
			scaleAnim(scaleObject,new Vector3(2.28f,0.66f,1f),0f);
			PlayerPrefs.SetInt("GameControl",2);
			setControls();
		}
		else if(name == "btnSide0"){
			scaleAnim(scaleObject,new Vector3(2f,1.17f,1f),0f);
			PlayerPrefs.SetInt("GameControlSide",0);
			setControls();		
		}
		else if(name == "btnSide1"){	
			scaleAnim(scaleObject,new Vector3(2f,1.17f,1f),0f );
			PlayerPrefs.SetInt("GameControlSide",1);		
			setControls();		
		}
		else if(name == "btnsensitivityplus"){	
			scaleAnim(scaleObject,new Vector3(0.6f,0.6f,1f),0f);	
			// Refetched on each press; since index 0 is the bar itself, the next unlit segment is
			// cnt*2+1.
			trSensitivity = trSensitivityBar.GetComponentsInChildren<Transform>();	
			Debug.Log("cntSensitivity: "+cntSensitivity+"length: "+trSensitivity.Length);
			// Stops once every segment is lit. Example with 10 segments (length 11): at 2.5, 5 <
			// 10, so segment 6 turns green and cnt becomes 3.0; at 5.0, 10 < 10 fails and nothing
			// changes.
			if((cntSensitivity*2)<(trSensitivity.Length-1)){
				
				setGreenColor(trSensitivity[(int)(cntSensitivity*2)+1].gameObject);
				cntSensitivity+=0.5f;
				PlayerPrefs.SetFloat("SteeringSensitivity",cntSensitivity);	
				
			}
			// Copies cnt into the public value whether or not it changed.
			steeringSensitivityValue = cntSensitivity;
			
		}
		else if(name == "btnsensitivityminus"){	
			scaleAnim(scaleObject,new Vector3(0.6f,0.6f,1f),0f);		
			trSensitivity = trSensitivityBar.GetComponentsInChildren<Transform>();
			// The highest lit segment is cnt*2: at 2.5 segment 5 turns white and cnt becomes 2.0.
			// At 0 nothing changes, so the value never goes below zero.
			if(cntSensitivity>0){			
				setWhiteColor(trSensitivity[(int)(cntSensitivity*2)].gameObject);		
				cntSensitivity-=0.5f;
				PlayerPrefs.SetFloat("SteeringSensitivity",cntSensitivity);	
				
			}
			steeringSensitivityValue = cntSensitivity;

		}
		else if(name == "btnSound"){	
			scaleAnim(scaleObject,new Vector3(2.28f,0.66f,1f),0f);

			// blnSound, AudioListener.volume, the GameSound pref and the button material are
			// flipped together so they stay in step.
			if(blnSound){
				popupSettings.transform.FindChild("btnSound").GetComponent<Renderer>().material = arrMats[1];
				blnSound = false;
				AudioListener.volume = 0f;
				PlayerPrefs.SetInt("GameSound",0);
			}else{
				AudioListener.volume = 1f;
				blnSound = true;
				popupSettings.transform.FindChild("btnSound").GetComponent<Renderer>().material = arrMats[0];
				PlayerPrefs.SetInt("GameSound",1);
			}
		}

		}

	/// <summary>
	/// Handles in-game button presses and ignores them while gameplay.isGameStopped is set. Turn
	/// tweens take 1 second; pedal tweens take 3 seconds and keep x and z scale so only the height
	/// changes.
	/// </summary>
	public void processButtonsDown(ObserverTouch source)
	{
		string name = source.TouchCollider.name;
		GameObject scaleObject = source.TouchCollider.gameObject;
		Transform objTransform = source.TouchCollider.transform;

		if(gameplay.isGameStopped){
			return;
		}

		if(name == "btnLeft"){
			scaleAnim(scaleObject,new Vector3(0.9f,0.9f,1f),1f );
			isTurnLeft = true;
			isTurnRight = false;

			Debug.Log("isTurnLeft: "+isTurnLeft);
		}
		else if(name == "btnRight"){
			scaleAnim(scaleObject,new Vector3(0.9f,0.9f,1f),1f );
			isTurnRight = true;
			isTurnLeft = false;

			Debug.Log("isTurnRight: "+isTurnRight);
		}
		else if(name == "btnAccelerate"){	

			scaleAnim(scaleObject,new Vector3(objTransform.localScale.x,0.9f,objTransform.localScale.z),3f );
			// Uses ==, so constraints are cleared only when exactly one of these two freezes is
			// set; any other combination is left as is.
			if((objCar.transform.GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezePositionX) || (objCar.transform.GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezePositionZ)){
				objCar.transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
			}
			isAccelerate = true;
			isBrake = false;
		}
		else if(name == "btnBrake"){
			scaleAnim(scaleObject,new Vector3(objTransform.localScale.x,0.6f,objTransform.localScale.z),3f );
			isBrake = true;
			isAccelerate = false;
		}
	}

	/// <summary>
	/// Releases clear the pressed flag; releasing accelerate also zeroes objCar.motorInput
	/// directly. Pause and gear act on release only.
	/// </summary>
	public void processButtonsUp(ObserverTouch source)
	{
		string name = source.TouchCollider.name;
		GameObject scaleObject = source.TouchCollider.gameObject;
		Transform objTransform = source.TouchCollider.transform;

		if(gameplay.isGameStopped){
			return;
		}

		if(name == "btnLeft"){
			scaleAnim(scaleObject,new Vector3(1f,1f,1f),1f);
			isTurnLeft = false;
		}
		else if(name == "btnRight"){
			scaleAnim(scaleObject,new Vector3(1f,1f,1f),1f);
			isTurnRight = false;
		}
		else if(name == "btnAccelerate"){
			scaleAnim(scaleObject,new Vector3(objTransform.localScale.x,1.2f,objTransform.localScale.z),3f);
			isAccelerate = false;
			objCar.motorInput = 0f;
		}
		else if(name == "btnBrake"){
			scaleAnim(scaleObject,new Vector3(objTransform.localScale.x,0.8f,objTransform.localScale.z),3f );
			isBrake = false;
		}
		else if(name == "btnPause"){
			objGamePlay.auButton.Play();
			// btnPause is itself in allColliders, so while the popup is open every in-game button
			// is dead until btnContinue re-enables them.
			EnableColliders(false,allColliders);
			popupSettings.SetActive(true);
			objCar.motorInput = 0f;
			// Passes true so inactive segments are included; only segments 1 to cnt*2 are lit
			// here, e.g. 2.5 lights 1 to 5.
			trSensitivity = trSensitivityBar.GetComponentsInChildren<Transform>(true);
			for(int i = 1;i<=cntSensitivity*2;i++){
				setGreenColor(trSensitivity[i].gameObject);
			}
			steeringSensitivityValue = cntSensitivity;
			// Freezes physics and scaled-time updates until btnContinue sets it back to 1.
			Time.timeScale = 0;
			if(PlayerPrefs.GetInt("GameSound") == 1){
				objGamePlay.AllSoundOFF();
			}
			objGamePlay.stopWatch.Stop();
		}
		else if(name == "btnGearBox"){
			objGamePlay.auButton.Play();
			// Flips the static gear, then swaps the button material to match (arrMats 6 forward, 7
			// reverse).
			if (isGearFwd) {
				isGearFwd = false;
			} else {
				isGearFwd = true;
			}
			setButtonMaterials("gear");
		}
	}

	/// <summary>
	/// All button size feedback goes through here; scaleTime is the iTween duration in seconds.
	/// </summary>
	private void scaleAnim(GameObject scaleObject, Vector3 scaleSize, float scaleTime){
		iTween.ScaleTo(scaleObject,scaleSize,scaleTime);
	}

	/// <summary>
	/// Sets _Color on the renderer's material instance; green marks a lit sensitivity segment,
	/// white an unlit one.
	/// </summary>
	private void setGreenColor(GameObject go){
		go.GetComponent<Renderer>().material.SetColor("_Color",new Color(0,1,0.17f));
	}
	private void setWhiteColor(GameObject go){
		go.GetComponent<Renderer>().material.SetColor("_Color",new Color(1,1,1));
	}

	/// <summary>
	/// "button" marks the selected layout and side in the popup; "gear" updates the gear button,
	/// found under this object rather than popupSettings. Any other type does nothing.
	/// </summary>
	private void setButtonMaterials(string type){
		if(type == "button"){
			for(int i=0;i<3;i++){
				popupSettings.transform.FindChild("btnControl"+i).GetComponent<Renderer>().material = arrMats[1];
			}
			popupSettings.transform.FindChild("btnControl"+PlayerPrefs.GetInt("GameControl")).GetComponent<Renderer>().material = arrMats[0];
			if(PlayerPrefs.GetInt("GameControlSide") == 0){
				popupSettings.transform.FindChild("btnSide0").GetComponent<Renderer>().material = arrMats[2];
				popupSettings.transform.FindChild("btnSide1").GetComponent<Renderer>().material = arrMats[5];
			}else{
				popupSettings.transform.FindChild("btnSide0").GetComponent<Renderer>().material = arrMats[3];
				popupSettings.transform.FindChild("btnSide1").GetComponent<Renderer>().material = arrMats[4];
			}
		}else if(type == "gear"){
			if (isGearFwd) {
				transform.FindChild("btnGearBox").GetComponent<Renderer>().material = arrMats[6];
			} else {
				transform.FindChild("btnGearBox").GetComponent<Renderer>().material = arrMats[7];
			}
		}
	}

	/// <summary>
	/// Places and shows the controls for the saved layout and side. Side 0 puts turning controls at
	/// negative x with pedals and gear on the right, side 1 mirrors those x values, and layout 1
	/// splits accelerate and brake to opposite edges. Positions are set first, then
	/// AutomaticPositioning.SetPos runs on each shown control, and popup materials are refreshed
	/// last.
	/// </summary>
	private void setControls(){//control 0 : four buttons | control 1 : two buttons | control 2 : steering
		
		Debug.Log(PlayerPrefs.GetInt("GameControlSide")+" : control side");
		if(PlayerPrefs.GetInt("GameControlSide") == 0){
			trGear.localPosition = new Vector3(3.26f,.7f,-5f);
			if(PlayerPrefs.GetInt("GameControl") == 0){
				trAcc.gameObject.SetActive(true);
				trBrake.gameObject.SetActive(true);
				trLeft.gameObject.SetActive(true);
				trRight.gameObject.SetActive(true);
				trSteering.gameObject.SetActive(false);
				trAcc.localPosition = new Vector3(3.3f,-1.1f,-5f);
				trBrake.localPosition = new Vector3(2f,-1.1f,-5f);
				trLeft.localPosition = new Vector3(-3.3f,-1.1f,-5f);
				trRight.localPosition = new Vector3(-2f,-1.1f,-5f);	
			}else if(PlayerPrefs.GetInt("GameControl") == 1){
				trAcc.gameObject.SetActive(true);
				trBrake.gameObject.SetActive(true);
				trLeft.gameObject.SetActive(false);
				trRight.gameObject.SetActive(false);
				trSteering.gameObject.SetActive(false);
				trAcc.localPosition = new Vector3(3f,-1.1f,-5f);
				trBrake.localPosition = new Vector3(-3f,-1.1f,-5f);
			}else if(PlayerPrefs.GetInt("GameControl") == 2){	 
				trAcc.gameObject.SetActive(true);
				trBrake.gameObject.SetActive(true);
				trLeft.gameObject.SetActive(false);
				trRight.gameObject.SetActive(false);
				trSteering.gameObject.SetActive(true);
				trAcc.localPosition = new Vector3(3.3f,-1.1f,-5f);
				trBrake.localPosition = new Vector3(2f,-1.1f,-5f);
				trSteering.localPosition = new Vector3(-2.5f,-1.1f,-5f);
				objStrControl.InitializeSteering();
			}	
		}else{
			trGear.localPosition = new Vector3(-3.26f,.7f,-5f);
			if(PlayerPrefs.GetInt("GameControl") == 0){
				trAcc.gameObject.SetActive(true);
				trBrake.gameObject.SetActive(true);
				trLeft.gameObject.SetActive(true);
				trRight.gameObject.SetActive(true);
				trSteering.gameObject.SetActive(false);
				trAcc.localPosition = new Vector3(-2f,-1.1f,-5f);
				trBrake.localPosition = new Vector3(-3.3f,-1.1f,-5f);
				trLeft.localPosition = new Vector3(2f,-1.1f,-5f);
				trRight.localPosition = new Vector3(3.3f,-1.1f,-5f);	
			}else if(PlayerPrefs.GetInt("GameControl") == 1){
				trAcc.gameObject.SetActive(true);
				trBrake.gameObject.SetActive(true);
				trLeft.gameObject.SetActive(false);
				trRight.gameObject.SetActive(false);
				trSteering.gameObject.SetActive(false);
				trAcc.localPosition = new Vector3(-3f,-1.1f,-5f);
				trBrake.localPosition = new Vector3(3f,-1.1f,-5f);
			}else if(PlayerPrefs.GetInt("GameControl") == 2){	 
				trAcc.gameObject.SetActive(true);
				trBrake.gameObject.SetActive(true);
				trLeft.gameObject.SetActive(false);
				trRight.gameObject.SetActive(false);
				trSteering.gameObject.SetActive(true);
				trAcc.localPosition = new Vector3(-2f,-1.1f,-5f);
				trBrake.localPosition = new Vector3(-3.3f,-1.1f,-5f);
				trSteering.localPosition = new Vector3(2.5f,-1.1f,-5f);
			}	
		}

		// Only the controls shown for the layout get SetPos; the gear button is handled below for
		// every layout.
		if(PlayerPrefs.GetInt("GameControl") == 0){
			trLeft.GetComponent<AutomaticPositioning>().SetPos();
			trRight.GetComponent<AutomaticPositioning>().SetPos();
			trAcc.GetComponent<AutomaticPositioning>().SetPos();
			trBrake.GetComponent<AutomaticPositioning>().SetPos();
		}else if(PlayerPrefs.GetInt("GameControl") == 1){
			trAcc.GetComponent<AutomaticPositioning>().SetPos();
			trBrake.GetComponent<AutomaticPositioning>().SetPos();
		}else if(PlayerPrefs.GetInt("GameControl") == 2){
			trSteering.GetComponent<AutomaticPositioning>().SetPos();
			trAcc.GetComponent<AutomaticPositioning>().SetPos();
			trBrake.GetComponent<AutomaticPositioning>().SetPos();
			// Steering is initialised after its SetPos has run.
			objStrControl.InitializeSteering();
		}

		trGear.GetComponent<AutomaticPositioning>().SetPos();
		setButtonMaterials("button");
	}

	/// <summary>
	/// The parameter shadows the field of the same name, so the caller picks which set to toggle;
	/// it switches the Collider component on each entry.
	/// </summary>
	public void EnableColliders(bool isEnable, ObserverCollider[] allColliders)
	{
		foreach(ObserverCollider eachCollider in allColliders)
		{
			eachCollider.GetComponent<Collider>().enabled = isEnable;
		}
	}

	/// <summary>
	/// GameSound 1 means on; any other value, including an absent key, shows the off material.
	/// </summary>
	private void checkSound(){
		blnSound = PlayerPrefs.GetInt("GameSound") == 1;
		if(blnSound){
			popupSettings.transform.FindChild("btnSound").GetComponent<Renderer>().material = arrMats[0];
		}else{
			popupSettings.transform.FindChild("btnSound").GetComponent<Renderer>().material = arrMats[1];
		}
	}
}
