/*
 * Draws the main menu with Unity's immediate-mode GUI and connects it to Google Play sign-in and
 * in-app billing. Billing events subscribed in Awake lead from billingSupportedEvent to an
 * inventory query, and then to queryInventorySucceededEvent, which sets the shared GameVars flags
 * that OnGUI reads every frame to hide items already bought. A completed purchase starts the same
 * inventory query. The PlayerPrefs key socialSignIn decides whether Start attempts sign-in
 * automatically.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MainMenuTouch : MonoBehaviour {
public Texture2D startGameBtn;
public Texture2D rateGameBtn;
public Texture2D signInBtn;
public Transform levelButtons;
public Texture2D partnerIcon;
public Texture2D closeCross;
public Texture2D unlockLvlBtn;
public Texture2D removeAdsBtn;
public Texture2D leaderBoardBtn;
public GUIStyle gui;
public float originalWidth = 1280;  // define here the original resolution
public float originalHeight = 800;
private Vector3 scale;

public void Awake () {
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseSucceededEvent += (purchase) => purchaseSucceededEvent();
}
public void Start() 
{
	GooglePlayGames.PlayGamesPlatform.Activate();
		// A value of 0 means automatic sign-in is tried; OnAutoFirstTime stores 1 after a failed
		// attempt, so later launches wait for the sign-in button.
		if (PlayerPrefs.GetInt("socialSignIn") == 0) {
        	Social.localUser.Authenticate(OnAutoFirstTime);
        }
	string publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    GoogleIAB.init( publicKey );
}


public void OnGUI () {

// Ratio of the real screen to the 1280x800 design size; a 1920x1200 screen gives 1.5 on both axes.
scale.x = Screen.width/originalWidth; // calculate hor scale
scale.y = Screen.height/originalHeight;
scale.z = 1;
// Saved so the partner overlay below is drawn in raw screen pixels rather than in the scaled
// design space.
Matrix4x4 svMat = GUI.matrix; // save current matrix
// substitute matrix - only scale is altered from standard
GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, scale); 
	// Right-aligned in design coordinates: a 200-wide texture starts at x 1070 and ends 10 units
	// from the right edge.
	if (!GameVars.removeAds) if (GUI.Button(new Rect(1270 - removeAdsBtn.width, 10, removeAdsBtn.width, removeAdsBtn.height), removeAdsBtn, gui))
	{
		GoogleIAB.purchaseProduct("remove_ads");
	}
	// Stacked under the remove-ads button with a 10-unit gap.
	if (!GameVars.unlockAllLevels) if (GUI.Button(new Rect(1270 - unlockLvlBtn.width, 20 + removeAdsBtn.height, unlockLvlBtn.width, unlockLvlBtn.height), unlockLvlBtn, gui))
	{
		GoogleIAB.purchaseProduct("unlock_all_levels");
	}
if (GUI.Button(new Rect(640 - startGameBtn.width - 20, 635, startGameBtn.width, startGameBtn.height), startGameBtn, gui))
	{
		gameObject.active = false;
		levelButtons.active = true;
	}
	if (GUI.Button(new Rect(660, 635, rateGameBtn.width, rateGameBtn.height), rateGameBtn, gui))
	{
		Application.OpenURL("market://details?id=" + "com.zalmeren.tractorloadersimulator");
	}
	if (!GameVars.isLoggedIn) {
		if (GUI.Button(new Rect(10, 10, signInBtn.width, signInBtn.height), signInBtn, gui))
		{
			Social.localUser.Authenticate(OnAuthCB);
		}
    } else
    {
    	if (GUI.Button(new Rect(10, 10, leaderBoardBtn.width, leaderBoardBtn.height), leaderBoardBtn, gui))
		{
			Social.ShowLeaderboardUI();
		}
    }
	GUI.matrix = svMat; // restore matrix before returning
	if (!GameVars.closeBtnClicked) {
		// A half-screen-wide, full-height button centred horizontally; at 1280 pixels wide it
		// spans x 320 to 960.
		if (GUI.Button(new Rect((Screen.width/2)-(0.5f*(Screen.width/2)),0,Screen.width/2,Screen.height), partnerIcon))
		{
			Application.OpenURL("market://details?id=" + "com.zalmeren.tractorparkingsimulator3d");
			GameVars.closeBtnClicked = true;
		}
		// Starts where the partner button ends, so at 1280 pixels wide it sits at x 960.
		if (GUI.Button(new Rect((Screen.width/2)+(0.5f*(Screen.width/2)), 0, 50, 50), closeCross))
		{
			GameVars.closeBtnClicked = true;
		}
	}
}


/// <summary>
/// Result of a manual sign-in; success resets the flag to 0, so the next launch signs in
/// automatically again.
/// </summary>
public void OnAuthCB(bool result) {
	if (result) {
		GameVars.isLoggedIn = true;
		PlayerPrefs.SetInt("socialSignIn", 0);
	} else {
		GameVars.isLoggedIn = false;
		PlayerPrefs.SetInt("socialSignIn", 1);
	}
}

public void OnAutoFirstTime(bool result) {
	if (result) {
		GameVars.isLoggedIn = true;
		PlayerPrefs.SetInt("socialSignIn", 0);
	}
	else {
		PlayerPrefs.SetInt("socialSignIn", 1);
	}
}




public void billingSupportedEvent()
{

    string[] skus = new string[2];
    skus[0] = "remove_ads";
    skus[1] = "unlock_all_levels";
    GoogleIAB.queryInventory(skus);
}

public void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
{
	Debug.Log( string.Format( "queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
	Prime31.Utils.logObject( purchases );
	Prime31.Utils.logObject( skus );
	// Each owned product is applied on every query, so earlier purchases are restored when the app
	// restarts.
	for (int index = 0; index < purchases.Count; index++){
		Debug.Log("Product gekocht: " + purchases[index].productId);
		if (purchases[index].productId == "unlock_all_levels") {
			GameVars.unlockAllLevels = true;
			// Sets the keys "Level 0" through "Level 15" to 1.
			for (int i = 0; i < 16; i++) 
				{
				PlayerPrefs.SetInt("Level "+i, 1);
				}
		} else if (purchases[index].productId == "remove_ads") { 
			GameVars.removeAds = true;
			}
	}
}

/// <summary>
/// Ignores the purchase details and queries inventory again, so the flags are set in one place,
/// queryInventorySucceededEvent.
/// </summary>
public void purchaseSucceededEvent()
{
    string[] skus = new string[2];
    skus[0] = "remove_ads";
    skus[1] = "unlock_all_levels";
    GoogleIAB.queryInventory( skus );
}

public void queryInventoryFailedEvent( string error )
{
	Debug.Log( "queryInventoryFailedEvent: " +  error );
}
}
