/*
 * Runs the in-app store panel. It starts Google Play billing through the Prime31 plugin, shows
 * product prices, starts purchases and applies their rewards to GameManager.Data. It also offers a
 * Facebook share that grants a hint once per interval. Billing and share results arrive as plugin
 * events, subscribed in OnEnable and removed in OnDisable. Start wires the buttons to Purchase,
 * which records the requested SKU; the purchase handlers branch on that recorded SKU, not on the
 * purchase they receive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Prime31;
using UnityEngine.SceneManagement;

/// <summary>
/// One store entry as set in the Inspector: the product SKU, the button that buys it, the label
/// that shows its price, and, for hint products, how many hints it grants.
/// </summary>
[System.Serializable]
public class IapItem
{
	public string sku;
	public Button button;
	public Text label;
	public IAPType type;
	public int amount;
}

public class IAPManager : MonoBehaviour {

	public Text hints;
	public GameObject facebook;
	public GameObject panelIAP;

	public List<IapItem> iaps = new List<IapItem>();

	public float videoAdInterval = 86400;
	/// <summary>
	/// Minimum gap between rewarded shares, compared in Update against DateTime.Now.toEpochTime()
	/// values.
	/// </summary>
	public float facebookInterval = 86400;

	/// <summary>
	/// SKU of the most recently started purchase. purchaseSucceededEvent and purchaseFailedEvent
	/// read it to decide what was bought.
	/// </summary>
	private string currentSKU;

	public GameObject loading;

	void OnEnable()
	{
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

		FacebookManager.shareDialogSucceededEvent += shareDialogSucceededEvent;
	}


	/// <summary>
	/// Removes exactly the handlers that OnEnable added, so disabling and re-enabling the object
	/// does not register them twice.
	/// </summary>
	void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;

		FacebookManager.shareDialogSucceededEvent -= shareDialogSucceededEvent;
	}

	// Use this for initialization
	void Start () {

		string key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
		GoogleIAB.init( key );

		// The code below indexes iaps directly, so the list needs at least five entries: index 3
		// is treated as the ad-free product and index 4 as the stage unlock. If ad-free is already
		// recorded, index 3 is marked with a check and gets no listener.
		if (GameManager.Data.AdFree) {
			iaps [3].button.GetComponentInChildren<Text> ().text = "✔";
			iaps [3].button.enabled = false;
		} else {
			iaps[3].button.onClick.AddListener(delegate(){
				Purchase(iaps[3].sku);
			});
		}

		iaps[0].button.onClick.AddListener(delegate(){
			Purchase(iaps[0].sku);
		});

		iaps[1].button.onClick.AddListener(delegate(){
			Purchase(iaps[1].sku);
		});

		iaps[2].button.onClick.AddListener(delegate(){
			Purchase(iaps[2].sku);
		});

		iaps[4].button.onClick.AddListener(delegate(){
			Purchase(iaps[4].sku);
		});

		facebook.GetComponent<Button> ().onClick.AddListener (delegate(){
			FacebookShare();
		});

	}

	private void Purchase(string sku){
		Debug.Log ("Purchase SKU: " + sku);

		currentSKU = sku;

		GoogleIAB.purchaseProduct (sku);
	}

	void billingSupportedEvent()
	{
		Debug.Log( "billingIsSupportedEvent: " );

		List<string> productIds = new List<string>();

		// Asks for details of every configured SKU; the results arrive in
		// queryInventorySucceededEvent.
		foreach(IapItem x in iaps){ productIds.Add(x.sku); }

		GoogleIAB.queryInventory( productIds.ToArray() );
	}

	void billingNotSupportedEvent( string error )
	{
		Debug.Log( "billingNotSupportedEvent: " + error );
	}

	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{

		Debug.Log("QUERY INVENTORY SUCCEDED");

		// For each returned SKU, fills the label of the first matching item with its price, or
		// with a check mark when ad-free is already owned. Returned SKUs with no matching item are
		// ignored.
		foreach(GoogleSkuInfo skuInfo in skus){

		for(int j = 0; j < iaps.Count; j++){
				
				if(iaps[j].sku == skuInfo.productId){

				if (iaps[j].sku.Equals ("com.pepeline.adfree") && GameManager.Data.AdFree) {
					iaps[j].label.text = "✔";
				} else {
					iaps [j].label.text = skuInfo.price;
				}

					break;
				}
		}
		}

		Prime31.Utils.logObject( skus );
	}

	void queryInventoryFailedEvent( string error )
	{
		Debug.Log( "queryInventoryFailedEvent: " + error );
	}

	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
	}

	/// <summary>
	/// Saves, shows the loading object and waits one second. It then loads the scene with
	/// activation held back until progress reaches 0.9, where Unity pauses while activation is
	/// disallowed, and only then lets the scene activate.
	/// </summary>
	IEnumerator LoadSceneAsync(string scene){

		DataManager.Save ();
		loading.SetActive (true);
		yield return new WaitForSeconds(1);

		AsyncOperation async = SceneManager.LoadSceneAsync(scene);
		async.allowSceneActivation = false;
		while (async.progress < 0.9f) {
			yield return null;
		}

		async.allowSceneActivation = true;
	}

	void purchaseSucceededEvent( GooglePurchase purchase )
	{

		// The purchase achievement is unlocked for any successful purchase, but only when the
		// player is signed in to Play Games.
		if (PlayGameServices.isSignedIn ()) {
			PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_PURCHASE", true);
		}

		// The ad-free and unlock products are not consumed here; every other SKU is.
		if (currentSKU.Equals ("com.pepeline.adfree")) {
			GameManager.Data.AdFree = true;
			iaps [3].button.GetComponentInChildren<Text> ().text = "✔";
			iaps [3].button.enabled = false;
		} else if (currentSKU.Equals("com.pepeline.unlock")) {
			// CurrentStageID is used as a list index, so this unlocks the stage at that position.
			// This branch's save happens inside LoadSceneAsync, before LevelSelect loads.
			GameManager.Data.Stages [GameManager.Data.CurrentStageID].Unlock = true;

			iaps [4].button.GetComponentInChildren<Text> ().text = "✔";
			iaps [4].button.enabled = false;

			StartCoroutine (LoadSceneAsync ("LevelSelect"));
		}
		else {

			// Other products are consumed so they can be bought again. Hint products then add
			// their amount: with 2 available hints and an amount of 5, AvailableHints becomes 7,
			// is saved, and the label ends up showing 7.
			GoogleIAB.consumeProduct( currentSKU );

			for(int j = 0; j < iaps.Count; j++){
				
				if(iaps[j].sku.Equals(currentSKU)){
				
					if(iaps[j].type == IAPType.hint){
					
						int temp = GameManager.Data.AvailableHints;

						GameManager.Data.AvailableHints += iaps[j].amount;
						DataManager.Save ();

						while(temp < GameManager.Data.AvailableHints){

							temp++;
							hints.text = temp + string.Empty;
						}
					}
					break;
				}
			}
		}

		Debug.Log( "purchaseSucceededEvent: " + purchase );
	}

	void purchaseFailedEvent( string error, int response )
	{

		// A purchase that fails because the ad-free item is already owned counts as owning it,
		// which restores the flag and the button's check mark.
		if (error.Contains ("Item Already Owned") && currentSKU.Equals ("com.pepeline.adfree")) {
			GameManager.Data.AdFree = true;
			iaps [3].button.GetComponentInChildren<Text> ().text = "✔";
			iaps [3].button.enabled = false;
		}

		Debug.Log( "purchaseFailedEvent: " + error + ", response: " + response );
	}

	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "consumePurchaseSucceededEvent: " + purchase );
	}

	void consumePurchaseFailedEvent( string error )
	{
		Debug.Log( "consumePurchaseFailedEvent: " + error );
	}

	/// <summary>
	/// Opens the share dialog with a fixed link, title, image and description; the result comes
	/// back through shareDialogSucceededEvent.
	/// </summary>
	private void FacebookShare(){
		var shareParams = new Dictionary<string,object>()
		{
			{ "contentURL", "https://play.google.com/store/apps/details?id=com.fenterio.pepeline" },
			{ "title", "PepeLine" },
			{ "imageURL", "http://www.studio.example/pepeline/cuatro256.png" },
			{ "description", "Pepe & Line have been lost in a magical world. Help them find their way to get together and explore the variety of amazing natures in this unique game!\n\nPepeLine is a simple and very addictive sliding puzzle game, challenge your brain and swap the tiles with your fingers to recreate the path in order to solve each puzzle." }
		};

		FacebookAndroid.showFacebookShareDialog( shareParams );
	}

	private void FacebookShareStatus(bool shared){

		// On success it stamps the share time, grants one hint, marks and disables the button,
		// unlocks the share achievement when signed in, and then saves.
		if (shared) {
			GameManager.Data.LastTimeFacebook = System.DateTime.Now.toEpochTime();
			GameManager.Data.AvailableHints++;
			facebook.GetComponentInChildren<Text> ().text = "✔";
			facebook.GetComponent<Button> ().enabled = false;


			if (PlayGameServices.isSignedIn ()) {
				PlayGameServices.unlockAchievement ("ACHIEVEMENT_ID_FACEBOOK_SHARE", true);
			}
				

			DataManager.Save ();

		} else {
			facebook.GetComponentInChildren<Text> ().text = "Error";
		}
	}

	void shareDialogSucceededEvent( string postId )
	{
		// A null or empty post id counts as a failed share.
		if (postId != null && postId != string.Empty) {
			FacebookShareStatus (true);
		}else{
			FacebookShareStatus (false);
		}

		Debug.Log( "dialogCompletedWithUrlEvent: " + postId );
	}

	// Update is called once per frame
	void Update () {

		// Does nothing while the store panel is hidden.
		if (!panelIAP.activeSelf)
			return;
		
		hints.text = GameManager.Data.AvailableHints + string.Empty;

		// The share button reopens only when the facebook object is active and the interval has
		// passed. With LastTimeFacebook at 1000 and an interval of 86400, it stays disabled until
		// toEpochTime exceeds 87400.
		if (facebook.activeSelf && GameManager.Data.LastTimeFacebook + facebookInterval < System.DateTime.Now.toEpochTime()) {

			facebook.GetComponent<Button> ().enabled = true;
			facebook.GetComponentInChildren<Text> ().text = "OK";
		} else {

			facebook.GetComponentInChildren<Text> ().text = "✔";
			facebook.GetComponent<Button> ().enabled = false;
		}
	}
}
