/*
 * Runs an in-app purchase popup for one product, through Google Play billing, whose success
 * unlocks every locked level. FetchProducts shows a wait message and queries inventory. The query
 * callback then opens the store popup with either the price or, when the product is already owned,
 * a restore prompt. Button releases come from ObserverCollider events: purchase starts a billing
 * purchase, and restore relies on the hasPurchasedProduct flag set by that query. Both success
 * paths call unlockProductsData, which updates CommonFunctions' game dictionary and refreshes
 * levelselection. Popups slide in and out with iTween, and a closed popup's parent is deactivated
 * when its slide ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class Store : MonoBehaviour
{
	public ObserverCollider[] allColliders;
	/// <summary>
	/// Only index 0 is purchased; the whole array is passed to the inventory query.
	/// </summary>
	private string[] productIdentifiers = new string[]{"nighttrucker.alllevels"};
	private float popupCloseTime = 0.5f;
	private float popupOpenTime = 1f;
	public GameObject popupStore, popupStoreMessage;
	public GameObject btnStoreMessageDone, btnStorePurchase, btnStoreRestore;
	public TextMesh tmStoreMsg;
	/// <summary>
	/// Set true only by purchaseSucceededEvent; every other path resets it to false.
	/// </summary>
	private bool isSuccess;
	/// <summary>
	/// Set only when an inventory query finds a Purchased entry; FetchProducts clears it, so
	/// restore depends on a query completing since then.
	/// </summary>
	private bool hasPurchasedProduct;
	public AudioSource auButton;
	private levelselection objLevelSelection;

	public Material matBtnNormal, matBtnSel;
	
	void Awake() {
		isSuccess = false;
		// Needs a GameObject named "Main Camera" carrying levelselection.
		objLevelSelection = GameObject.Find("Main Camera").GetComponent<levelselection>();
		GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
	}
	
	void Start()
	{
		foreach(ObserverCollider col in allColliders) {
			// Presses swap in the selected material; releases restore it and dispatch by collider
			// name.
			col.TouchDown += new ObserverColliderTouchEventHandler(processButtonsDown);
			col.TouchUp += new ObserverColliderTouchEventHandler(processButtonsUp);
		}
	}

	public void FetchProducts() {
		isSuccess = false;
		hasPurchasedProduct = false;
		openPopupStoreMessage();
		btnStoreMessageDone.SetActive(false);
		tmStoreMsg.text = "Please wait...\nLoading Store";
		GoogleIAB.queryInventory(productIdentifiers);
	}

	public void processButtonsDown(ObserverTouch source) {
		string name = source.TouchCollider.name;
		source.TouchCollider.GetComponent<Renderer>().material = matBtnSel;	
	}
	
	public void processButtonsUp(ObserverTouch source) {
		string name = source.TouchCollider.name;
		source.TouchCollider.GetComponent<Renderer>().material = matBtnNormal;
		auButton.Play();
		Debug.Log(name);
		// Buttons are told apart only by GameObject name, so renaming one in the scene stops its
		// action.
		if(name == "btnPurchase") {
			PurchaseProduct(productIdentifiers[0]);	
		}
		else if(name == "btnStoreBack")	{
			closePopupStore();
			// Hands input back to level selection after the store closes.
			objLevelSelection.BindButtonColliders(true);
		}
		else if(name == "btnStoreMessageDone")	{
			closePopupStoreMessage();
			objLevelSelection.BindButtonColliders(true);
		}
		else if(name == "btnRestore")	{
			// No billing call here; the result comes from the last inventory query.
			isSuccess = false;
			closePopupStore();
			openPopupStoreMessage();
			btnStoreMessageDone.SetActive(true);
			if(hasPurchasedProduct) {
				tmStoreMsg.text = "Congratulations!\n product has been\n restored\n successfully";
				unlockProductsData();
			}
			else {
				tmStoreMsg.text = "Oops!\n Restore failed";
			}
		}
	}
	
	private void doAnim(GameObject obj) {
		// iTween oncomplete target for both close slides: hides the popup's parent once it is
		// off-screen, undoing the activation in the open methods.
		obj.transform.parent.gameObject.SetActive(false);
	}

	private void PurchaseProduct( string product ) {
		isSuccess = false;
		closePopupStore();
		openPopupStoreMessage();
		btnStoreMessageDone.SetActive(false);
		tmStoreMsg.text = "Please wait...\nIn the process of \npurchase product";
		GoogleIAB.purchaseProduct( product );
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void openPopupStore() {
		popupStore.transform.parent.gameObject.SetActive(true);
		// Local y 1.0 is the shown position; the close methods slide to 25.5.
		iTween.MoveTo(popupStore, iTween.Hash("y", 1.0, "time", popupOpenTime, 
			"easetype", iTween.EaseType.easeOutBack, "islocal", true));
	}
	
	private void openPopupStoreMessage() {
		popupStoreMessage.transform.parent.gameObject.SetActive(true);
		iTween.MoveTo(popupStoreMessage, iTween.Hash("y", 1.0, "time", popupOpenTime, 
			"easetype", iTween.EaseType.easeOutBack, "islocal", true));
	}
	
	private void closePopupStore() {
		iTween.MoveTo(popupStore, iTween.Hash("y", 25.5, "time", popupCloseTime, 
			"easetype", iTween.EaseType.linear, "islocal", true, "oncomplete", "doAnim", "oncompleteparams", 
			popupStore, "oncompletetarget", gameObject));
	}
	
	private void closePopupStoreMessage() {
		iTween.MoveTo(popupStoreMessage, iTween.Hash("y", 25.5, "time", popupCloseTime, 
			"easetype", iTween.EaseType.linear, "islocal", true, "oncomplete", "doAnim", "oncompleteparams", 
			popupStoreMessage, "oncompletetarget", gameObject));
	}
	
	#region event handlers
	
	/// <summary>
	/// OnDisable removes each handler added here, so billing callbacks stop while the Store is
	/// disabled.
	/// </summary>
	void OnEnable()
	{
		// Listen to all billing-related events
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	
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
	}
	
	
	void billingSupportedEvent()
	{
		Debug.Log("billingSupportedEvent");
	}
	
	
	void billingNotSupportedEvent( string error )
	{
		Debug.Log( "billingNotSupportedEvent: " + error );
	}
	
	
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		System.Collections.ArrayList contents = new System.Collections.ArrayList();
		Debug.Log( string.Format( "queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
		Prime31.Utils.logObject( purchases );
		Prime31.Utils.logObject( skus );
		// With no SKUs the product can't be offered, so the message popup stays and Done appears.
		if(skus.Count > 0)	{
			// Any owned purchase turns the popup into a restore prompt with the price cleared.
			foreach(GooglePurchase googlePurchase in purchases) {
				if(googlePurchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased) {
					hasPurchasedProduct = true;
					btnStoreRestore.SetActive(true);
					closePopupStoreMessage();
					openPopupStore();
					popupStore.transform.FindChild("title").GetComponent<TextMesh>().text = "Product\nalready\npurchased\nrestore it";
					popupStore.transform.FindChild("price").GetComponent<TextMesh>().text = string.Empty;
				}
			}
			// With no purchases at all, Purchase and the price are shown; with several SKUs the
			// last one's price remains.
			if(purchases.Count <= 0) {
				btnStorePurchase.SetActive(true);
				closePopupStoreMessage();
				openPopupStore();
				for(int i = 0; i < skus.Count; i++) {
					popupStore.transform.FindChild("price").GetComponent<TextMesh>().text = skus[i].price;
				}
			}
		}
		else {
			btnStoreMessageDone.SetActive(true);
			tmStoreMsg.text = "Product not\navailable for purchase\nTry later";
		}
	}
	
	
	void queryInventoryFailedEvent( string error )
	{
		// Only logs; the message popup stays as FetchProducts left it.
		Debug.Log( "queryInventoryFailedEvent: " + error );
	}
	
	
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
	}
	
	
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		// Enables Done and unlocks levels as soon as success is reported.
		Debug.Log( "purchaseSucceededEvent: " + purchase );
		isSuccess = true;
		btnStoreMessageDone.SetActive(true);
		tmStoreMsg.text = "Congratulations!\n product has been\n purchased\n successfully";
		unlockProductsData();
	}
	
	
	void purchaseFailedEvent( string error, int response )
	{
		Debug.Log( "purchaseFailedEvent: " + error + ", response: " + response );
		isSuccess = false;
		btnStoreMessageDone.SetActive(true);
		tmStoreMsg.text = "Oops!\n Purchase failed";
	}
	
	
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "consumePurchaseSucceededEvent: " + purchase );
	}
	
	
	void consumePurchaseFailedEvent( string error )
	{
		Debug.Log( "consumePurchaseFailedEvent: " + error );
	}
	#endregion
	
	/// <summary>
	/// Only levels whose status is exactly "0" become "1", e.g. j = 3 reads the key level3status;
	/// then the level list is refreshed.
	/// </summary>
	public void unlockProductsData() {
		for(int j = 0; j < CommonFunctions.totalLevels; j++)	{
			if(CommonFunctions.getGameDictionaryData("level"+j.ToString()+"status") == "0")	{
				CommonFunctions.changeGameDictionary("level"+j.ToString()+"status","1");	
			}	
		}
		objLevelSelection.SetLevels();
	}
}
