/*
 * Shows the player's saved earnings and lets them choose one of four vehicle modes, paying from
 * those earnings to unlock modes 1 to 3. Start hides the lock overlay of each mode already
 * unlocked. Choosing an unlocked mode stores its number under "mod", shows the loading panel and
 * loads LevelSelection two seconds later. Choosing a locked mode goes through UnlockMod, which
 * opens either the purchase dialog or the low-cash notice. If the player confirms, buyYes charges
 * the price and saves the unlock; selectedMod carries the choice between those two steps.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.Utility;
using UnityEngine.UI;
public class ModSelection : MonoBehaviour {
	public Transform mods;
	public Transform loading;
	public Transform unlockDailog;
	public Transform lowCash;
	public Text Earning;
	/// <summary>
	/// Set only by UnlockMod; while it is 0, buyYes matches no case and does nothing.
	/// </summary>
	int selectedMod=0;
	void Start()
	{
		Earning.text = "$"+PlayerPrefs.GetInt ("totalEarning").ToString();
		if(PlayerPrefs.GetInt("truckMod")==1)
		{
			// Children 1 to 3 of mods line up with the mode numbers, and child 0 of each entry is
			// its lock overlay.
			mods.GetChild(1).GetChild(0).gameObject.SetActive(false);
		}
		if(PlayerPrefs.GetInt("pickUpMod")==1)
		{
			mods.GetChild(2).GetChild(0).gameObject.SetActive(false);
		}
		if(PlayerPrefs.GetInt("tractorMod")==1)
		{
			mods.GetChild(3).GetChild(0).gameObject.SetActive(false);
		}
	}
	void Update()
	{
		if (Input.GetKey (KeyCode.Escape)) {
			BackButton();		
		}
	}



	/// <summary>
	/// Mode 0 has no unlock flag and is always playable.
	/// </summary>
	public void ModBus(){
		PlayerPrefs.SetInt ("mod", 0);
		loading.gameObject.SetActive (true);
		StartCoroutine (wait ());
	}
	public void ModTruck(){
		if (PlayerPrefs.GetInt ("truckMod") == 1) {
			PlayerPrefs.SetInt ("mod", 1);
			loading.gameObject.SetActive (true);
			StartCoroutine (wait ());
		}
		else{
			UnlockMod(1);
		}
	}
	public void ModPickUp(){
		if (PlayerPrefs.GetInt ("pickUpMod") == 1) {
			PlayerPrefs.SetInt ("mod", 2);
			loading.gameObject.SetActive (true);
			StartCoroutine (wait ());
		}
		else{
			UnlockMod(2);
		}
	}
	public void ModTractor(){
		if (PlayerPrefs.GetInt ("tractorMod") == 1) {
			PlayerPrefs.SetInt ("mod", 3);
			loading.gameObject.SetActive (true);
			StartCoroutine (wait ());
		}
		else{
			UnlockMod(3);
		}
	}
	/// <summary>
	/// Prices are 2000, 3500 and 5000 for modes 1, 2 and 3, and must match the amounts buyYes
	/// subtracts; for example, with 3000 saved, i = 2 opens lowCash while i = 1 opens the dialog.
	/// </summary>
	public void UnlockMod(int i)
	{
		if (i == 1) {
			if (PlayerPrefs.GetInt ("totalEarning") >=2000) {
				unlockDailog.gameObject.SetActive (true);
				selectedMod=1;
			} else {
				lowCash.gameObject.SetActive(true);
			}
		}
		if (i == 2) {
			if (PlayerPrefs.GetInt ("totalEarning") >=3500) {
				unlockDailog.gameObject.SetActive (true);
				selectedMod=2;
			} else {
				lowCash.gameObject.SetActive(true);
			}
		}
		if (i == 3) {
			if (PlayerPrefs.GetInt ("totalEarning") >=5000) {
				unlockDailog.gameObject.SetActive (true);
				selectedMod=3;
			} else {
				lowCash.gameObject.SetActive(true);
			}
		}
	}
	public void buyYes()
	{
		if (selectedMod == 1) {
			// For example, 2500 saved leaves 500 after this unlock.
			PlayerPrefs.SetInt("totalEarning",PlayerPrefs.GetInt ("totalEarning")-2000);
			PlayerPrefs.SetInt ("truckMod", 1);
			unlockDailog.gameObject.SetActive (false);
			mods.GetChild (1).GetChild (0).gameObject.SetActive (false);
			Earning.text = "$"+PlayerPrefs.GetInt ("totalEarning").ToString ();
		}
		if (selectedMod == 2) {
			PlayerPrefs.SetInt("totalEarning",PlayerPrefs.GetInt ("totalEarning")-3500);
			PlayerPrefs.SetInt ("pickUpMod", 1);
			unlockDailog.gameObject.SetActive (false);
			mods.GetChild (2).GetChild (0).gameObject.SetActive (false);
			Earning.text = "$"+PlayerPrefs.GetInt ("totalEarning").ToString ();
		}
		if (selectedMod == 3) {
			PlayerPrefs.SetInt("totalEarning",PlayerPrefs.GetInt ("totalEarning")-5000);
			PlayerPrefs.SetInt ("tractorMod", 1);
			unlockDailog.gameObject.SetActive (false);
			mods.GetChild (3).GetChild (0).gameObject.SetActive (false);
			Earning.text = "$"+PlayerPrefs.GetInt ("totalEarning").ToString ();
		}
	}
	public void buyNo()
	{
		unlockDailog.gameObject.SetActive (false);
	}
	public void Ok()
	{
		lowCash.gameObject.SetActive (false);
	}

	public void BackButton()
	{
		loading.gameObject.SetActive (true);
		StartCoroutine (LoadMain ());
	}

	IEnumerator LoadMain()
	{
		yield return new WaitForSeconds (2f);
		Application.LoadLevel ("Main");
	}
	/// <summary>
	/// The two-second delay gives the loading panel time to appear before the scene changes.
	/// </summary>
	IEnumerator wait()
	{
		yield return new WaitForSeconds (2f);
		Application.LoadLevel ("LevelSelection");
	}

}
