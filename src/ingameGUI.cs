/*
 * Draws the in-game HUD and the fail, pause and finish panels. Start loads the leaderboard ID for
 * the current scene and resets the time and audio that earlier panels changed. OnGUI reads the
 * delivered count from checkTriggerCount and the flags hittedSomething, outOfTime, pauze and
 * parked, which are set elsewhere. On finishing it records the best time, unlocks the next level
 * and reports scores.
 */
using UnityEngine;
using System.Xml;

[System.Serializable]
public class ingameGUI : MonoBehaviour
{
    public Texture2D popupBox;
    public Texture2D overviewBtn;
    public Texture2D refreshBtn;
    public Texture2D nextLvlBtn;
    public bool hittedSomething;
    public bool outOfTime;
    public bool parked;
    public bool pauze;
    public timer secOver;
    
    public bool FourwdOn;
    
    public checkTriggerCount parkingLot;
    public GUIStyle style;
    public GUIStyle timerStyle;
    public float originalWidth = 1280f;
    public float originalHeight = 720f;
    private Vector3 scale;

    public bool oneTimeDisplay;

	public string leaderBoardID;
	public int allTimes;

    public Camera mainCamera;
    public Camera forkCamera;
    public Camera headCamera;
    private bool mainCameraActive = true;
    private bool forkCameraActive = true;

    public bool isReady;

    public bool displayInterstital;
    
	public void Start () 
    {
        // The interstitial is requested here so it can be shown on the finish panel.
        if (!GameVars.removeAds)
        	AdMobAndroid.requestInterstital("ADMOB_INTERSTITIAL_UNIT_ID");
        
        forkCamera.enabled = false;
        headCamera.enabled = false;
        
        // Scans the levelData XML for a level element whose id equals the scene name. Its text
        // becomes leaderBoardID.
        if(GameVars.isLoggedIn)
		{
			TextAsset ta = (TextAsset)Resources.Load("levelData");
			if (ta != null) 
			{
				XmlTextReader xmlReader = new XmlTextReader(new System.IO.StringReader(ta.text));

				while (xmlReader.Read()) 
				{
					if(xmlReader.NodeType == XmlNodeType.Element) 
					{
						if (xmlReader.Name == "level")
						{
							if (xmlReader.GetAttribute("id") == Application.loadedLevelName)
								leaderBoardID = xmlReader.ReadElementString();
						}
					}
				}
			}
		}
        
        // Time.timeScale is global and survives scene loads, so the freeze from an earlier fail or
        // finish is undone here.
        Time.timeScale = 1;
        (GameObject.Find("midPoint").GetComponent(typeof(AudioSource)) as AudioSource).mute = false;
        
        style.normal.textColor = Color.yellow;
        style.fontSize = 41;
        style.fontStyle = FontStyle.Bold;
        
        timerStyle.normal.textColor = Color.white;
        timerStyle.fontSize = 20;
        timerStyle.fontStyle = FontStyle.BoldAndItalic;

        if (!GameVars.removeAds)
            Chartboost.CBBinding.init("CHARTBOOST_APP_ID", "CHARTBOOST_APP_SIGNATURE");
    }
    
    public virtual void OnGUI()
    {
        // Layout uses a virtual 1280×720 screen. At 1920×1080 the scale is 1.5, so the Camera
        // button at x 1180 appears at x 1770.
        scale.x = Screen.width/originalWidth;
        scale.y = Screen.height/originalHeight;
        scale.z = 1;
		
        Matrix4x4 svMat = GUI.matrix;
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity,scale);
        
        
        
        GUI.Label(new Rect(700,0,300,100),"Pallets delivered: "+parkingLot.triggerCount+" of "+parkingLot.childrenCount, style);

        if(GUI.Button(new Rect(1180,0,100,100), "Camera")){
            // Clicks cycle main, fork, head, then main again. Both flags start true, and the
            // second click clears forkCameraActive so the next click reaches the final branch.
            if(mainCameraActive){
                mainCamera.enabled = false;
                forkCamera.enabled = true;
                mainCameraActive = false;
                forkCameraActive = true;
            }
            else if(forkCameraActive){
                forkCamera.enabled = false;
                forkCameraActive = false;
                headCamera.enabled = true;
            }
            else{
                headCamera.enabled = false;
                mainCamera.enabled = true;
                mainCameraActive = true;
            }
        }
                    
        if (hittedSomething || outOfTime)
        {
            // oneTimeDisplay stops the counter from advancing on every OnGUI call. With the
            // counter starting at 0, the first two failures count up, the third shows an ad and
            // resets it.
            if (!oneTimeDisplay && !GameVars.removeAds)
            {
                if (GameVars.timesFailed > 1)
                {
                    Chartboost.CBBinding.showInterstitial(null);
                    GameVars.timesFailed = 0;
                }
                else
                    GameVars.timesFailed++;
				
                oneTimeDisplay = true;
            }

            // Freezes physics and timers while the fail panel shows. Both buttons restore time
            // before loading.
            Time.timeScale = 0;
            (GameObject.Find("midPoint").GetComponent(typeof(AudioSource)) as AudioSource).mute = true;
            
            GUI.Box(new Rect(640 - popupBox.width / 2,360 - popupBox.height / 2 + 15,popupBox.width,popupBox.height),popupBox, style);
            GUI.Label(new Rect(500,250,0,0), "YOU FAILED!", style);
            
			if (GUI.Button(new Rect(527,410,88,84), overviewBtn, style))
            {
                Time.timeScale = 1;
                Application.LoadLevel("mainMenu");
            }
            if (GUI.Button(new Rect(640 + 5f, 410, 88, 84), refreshBtn, style))
            {
                Time.timeScale = 1;
                Application.LoadLevel(Application.loadedLevel);
            }
        }
        
        // This branch mutes the audio and offers menu or restart, but does not change timeScale.
        if (pauze)
		{
            (GameObject.Find("midPoint").GetComponent(typeof(AudioSource)) as AudioSource).mute = true;
			
            GUI.Box(new Rect(640 - popupBox.width / 2,360 - popupBox.height / 2 + 15,popupBox.width,popupBox.height),popupBox, style);
            GUI.Label(new Rect(520,250,0,0), "PAUSED", style);
            
            if (GUI.Button(new Rect(527,410,88,84), overviewBtn, style))
				Application.LoadLevel("mainMenu");
			
            if (GUI.Button(new Rect(640 + 5f, 410, 88, 84), refreshBtn, style))
				Application.LoadLevel(Application.loadedLevel);
        }
        
        if (parked)
		{
            if (!GameVars.removeAds)
                AdMobAndroid.displayInterstital();
            
            // checkTriggerCount copies this into Time.timeScale each frame, freezing the game
            // after delivery.
            parkingLot.timeScale = 0;
			(GameObject.Find("midPoint").GetComponent(typeof(AudioSource)) as AudioSource).mute = true;
			// Writing 1 under the next level's name marks it unlocked.
			PlayerPrefs.SetInt(parkingLot.nextLevelName, 1);
			
			int leftSecs = secOver.leftSeconds;
			
			
            GUI.Box(new Rect(640 - popupBox.width / 2,360 - popupBox.height / 2 + 15,popupBox.width,popupBox.height),popupBox, style);
            GUI.Label(new Rect(500,245,0,0), "WELL DONE!", style);
            
            // The key "<scene> time" keeps the smallest leftSeconds seen; 0 counts as unset. With
            // 40 stored and 35 left, 35 is kept.
            if (PlayerPrefs.GetInt(Application.loadedLevelName + " " + "time", 0) == 0)
                PlayerPrefs.SetInt(Application.loadedLevelName + " " + "time", leftSecs);
            if (PlayerPrefs.GetInt(Application.loadedLevelName + " " + "time", 0) > leftSecs)
                PlayerPrefs.SetInt(Application.loadedLevelName + " " + "time", leftSecs);

            GUI.Label(new Rect(500,280,0,0), "Best time: "+ PlayerPrefs.GetInt(Application.loadedLevelName + " " + "time") +" seconds!", timerStyle);
            
            if (GUI.Button(new Rect(477,410,88,84), overviewBtn, style) == true)
            {
                Application.LoadLevel("mainMenu");
				parkingLot.timeScale = 1;
            }
			
			if (GUI.Button(new Rect(595,410,88,84), refreshBtn, style) == true)
            {
                Application.LoadLevel(Application.loadedLevel);
				parkingLot.timeScale = 1;
            }
			
            if (GUI.Button(new Rect(713,410,88,84), nextLvlBtn, style) == true)
            {
                Application.LoadLevel(parkingLot.nextLevelName);
				parkingLot.timeScale = 1;
            }
			
			if(GameVars.isLoggedIn)
			{
				// Reports the stored best time, not this run's time.
				Social.ReportScore(PlayerPrefs.GetInt(Application.loadedLevelName + " " + "time"), leaderBoardID, OnSubmitScore);
			
				if(Application.loadedLevelName == "Level 15")
				{
					allTimes = 0;
					// Sums the keys Level 0 time to Level 15 time. A missing key reads as 0.
					for(int a = 0; a < 16; ++a)
					{
						allTimes = allTimes + PlayerPrefs.GetInt("Level "+ a +" " + "time");
					}
					Social.ReportScore(allTimes, "LEADERBOARD_ID_TOTAL_TIME", OnSubmitScore);
				}
				
				if(Application.loadedLevelName == "Level 1")
					Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_1", 100.0f, OnSubmitAchievement);
				else if(Application.loadedLevelName == "Level 3")
					Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_3", 100.0f, OnSubmitAchievement);
				else if(Application.loadedLevelName == "Level 5")
					Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_5", 100.0f, OnSubmitAchievement);
				else if(Application.loadedLevelName == "Level 10")
					Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_10", 100.0f, OnSubmitAchievement);
				else if(Application.loadedLevelName == "Level 15")
					Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_15", 100.0f, OnSubmitAchievement);
			}
        }
        
        // Restores the matrix saved at the start so other GUI code draws unscaled.
        GUI.matrix = svMat;
    }
    
	/// <summary>
	/// Result callbacks for score and achievement reports; the result is ignored.
	/// </summary>
	public virtual void OnSubmitScore(bool result)
	{
	}
	
	public virtual void OnSubmitAchievement(bool result)
	{
	}
    
}
