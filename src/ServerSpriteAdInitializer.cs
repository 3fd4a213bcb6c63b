/*
 * Configures each ad slot in UI_ADS from campaign data cached in PlayerPrefs under PREFS_AD_DATA.
 * Awake finds the plugin and client manager objects by tag and sets isIndianUser when the first
 * in-app item's currency is INR. Start probes connectivity once, then after delay seconds runs
 * Init on each slot in array order. Init sets the slot's visibility by campaign region and
 * connectivity, hands it the client manager, campaign id and engagement URL, and starts a
 * coroutine that downloads the image of the first campaign with status "1" whose trimmed name
 * equals the slot's adUnitname.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Net;
using System.IO;
/**
 * Server Ad
 */
public class ServerSpriteAdInitializer : MonoBehaviour {
	public ServerSpriteAd[] UI_ADS;
	public float  delay=1;
	private string usrname=string.Empty;
	private ClientManager.ResponseFetchAdCampaigns responseObj;
	private ClientManager.ResponseFetchAdCampaignsResult[] results;
	private bool isInternetAvailable=false;
	private GameObject plugObj;
	private GameObject clientObj;
	private bool isIndianUser=false;
	private ClientManager clientManager;

	public const string AD_CAMPAIGN_PLATFORM_ANDROID="1";
	public const string AD_CAMPAIGN_PLATFORM_IOS="2";
	public const string AD_CAMPAIGN_PLATFORM_BOTH="3";

	void Awake(){
		plugObj=GameObject.FindGameObjectWithTag("plug");
		CheckIfIndianUser();

		clientObj=GameObject.FindGameObjectWithTag("client_manager");
		if(clientObj){
			clientManager=clientObj.GetComponent<ClientManager>();
		}
		
	}
	void Start (){
		// The blocking probe runs once here, and every slot reuses its result.
		if(IsInternetConnected()){
			isInternetAvailable=true;
		}
		StartCoroutine(StartAfterDelay());
	}
	
	IEnumerator StartAfterDelay(){
		yield return new WaitForSeconds(delay);
		for(int i=0;i<UI_ADS.Length;i++){
		ServerSpriteAd ad = UI_ADS[i];
		Init(ad);
		}
	}

	public void  Init (ServerSpriteAd ad){
		usrname="1";
		if(!usrname.Equals("GUEST$")){
			string strResponseObj=PlayerPrefs.GetString("PREFS_AD_DATA",string.Empty);
			responseObj=JsonUtility.FromJson<ClientManager.ResponseFetchAdCampaigns>(strResponseObj);
			if(responseObj!=null){
				results=responseObj.result;
			}

		}else if(usrname.Equals("GUEST$") && ad.HideIfNoInternet()){
			ad.gameObject.SetActive(false);
		}
		// Slots whose active campaign description starts with IND_ are shown only to INR users;
		// all other slots are switched on, then hidden again if they need internet and the probe
		// failed.
		if(IsIndianCampaign(ad.adUnitname)){
			if(isIndianUser){
				ad.gameObject.SetActive(true);
			}else{
				ad.gameObject.SetActive(false);
			}
		}else{
			ad.gameObject.SetActive(true);
		}
		if(ad.HideIfNoInternet()&&(!isInternetAvailable)){
			ad.gameObject.SetActive(false);
		}

		// A hidden slot stops here, so it never downloads an image or gets a campaign id.
		if(responseObj ==null || results==null || (usrname.Equals("GUEST$")) || !ad.gameObject.activeSelf){
			return;
		}
		if(results.Length==0){
			return;
		}
		
		// Get the img URL from ad unit name
		string adUrl =GetImgURLForUnitName(ad.adUnitname);
		if(adUrl.Length==0 || !isInternetAvailable){
			return;
		}

		if(clientManager!=null){
			ad.SetClientManager(clientManager);
		}

		if(ad.adType==ServerSpriteAd.AD_TYPE.ENGAGEMENT_UI){
			// The URL comes from the first active match with a non-empty ads_url, which can be a
			// different entry from the one supplying the image.
			ad.SetEngagementURL(GetEngagementURL(ad.adUnitname));
		}
		// Campaign ID is taken from the first active name match, as the image is.
		ad.SetCampaignId(GetCampaignIdFromUnitName(ad.adUnitname));
			
			
		// Sprite needs an Image component, RawImage a RawImage and Texture a Renderer on the
		// slot's object.
		if(ad.adFormat == ServerSpriteAd.AD_FORMAT.Sprite){
			StartCoroutine(SetSprite(ad,adUrl));
			
		}else if(ad.adFormat== ServerSpriteAd.AD_FORMAT.RawImage){
			StartCoroutine(SetRawImage(ad,adUrl));	
		}else{
			StartCoroutine(SetTexture(ad,adUrl));
			
		}
	}
	/// <summary>
	/// Campaign names are trimmed but adUnitname is not, so it must match exactly; returns empty
	/// when no active entry matches.
	/// </summary>
	private string GetImgURLForUnitName(string adUnitname){
		string imgURL=string.Empty;
		for(int i=0;i<results.Length;i++){
			if((results[i].name.Trim()).Equals(adUnitname)){
				if(results[i].status.Equals("1")){
					imgURL =results[i].image;
					break;
				}
			}
		}
		return imgURL;
	}
	private string GetEngagementURL(string adUnitname){
		string engagementURL=string.Empty;
		for(int i=0;i<results.Length;i++){
			if((results[i].name.Trim()).Equals(adUnitname)){
				if(results[i].status.Equals("1")){
					if(results[i].ads_url.Length>0){
						engagementURL=results[i].ads_url;
						break;
					}
					
				}
			}
		}
		return engagementURL;
	}
	private string GetCampaignIdFromUnitName(string adUnitname){
		string campaignId = string.Empty;
		for(int i=0;i<results.Length;i++){
			if((results[i].name.Trim()).Equals(adUnitname) && results[i].status.Equals("1")){
				campaignId=results[i].campaign_id;
				break;
			}
		}
		return campaignId;
	}

	/// <summary>
	/// Unlike the other lookups, keeps scanning past an active match whose description lacks the
	/// IND_ prefix.
	/// </summary>
	private bool IsIndianCampaign(string adUnitname){
		if(results==null){
			return false;
		}
		for(int i=0;i<results.Length;i++){
			if((results[i].name.Trim()).Equals(adUnitname)){
				if(results[i].status.Equals("1")){
					if(results[i].description.ToUpper().StartsWith("IND_")){
						return true;	
					}
					
				}
			}
		}
		return false;
	}
	
	IEnumerator SetSprite(ServerSpriteAd ad, string url ){
		Debug.Log("SetSprite Called");
		WWW www = new WWW(url);      
		Debug.Log("Download image on progress");
		yield return www;
		// A failed download or an empty body leaves the current sprite in place.
		if(!string.IsNullOrEmpty(www.error) || string.IsNullOrEmpty(www.text)){
			Debug.Log("Download failed");
			
		}else{
			// LoadImageIntoTexture resizes the 1x1 texture to the downloaded image; the sprite
			// covers all of it and pivots at its centre.
			Texture2D texture=new Texture2D(1, 1);
			
			www.LoadImageIntoTexture(texture);
			Sprite spritePic = Sprite.Create (texture, new Rect (0, 0,  texture.width, texture.height),Vector2.one / 2f);
			
			ad.gameObject.GetComponent<Image>().sprite = spritePic;
		}
		
	}



	IEnumerator SetTexture(ServerSpriteAd ad, string url ){
		Debug.Log("SetTexture Called");
		WWW www=new WWW(url); 
		
		// Polls once per frame until the download finishes; on error the renderer keeps its
		// current texture.
		while (!www.isDone){
			yield return null;
		}
		
		if(string.IsNullOrEmpty(www.error)){
			ad.gameObject.GetComponent<Renderer>().material.mainTexture=www.texture;
		}
	}
	
	IEnumerator SetRawImage(ServerSpriteAd ad, string url ){
		Debug.Log("SetRawImage Called");
		WWW www=new WWW(url); 
		
		while (!www.isDone){
			yield return null;
		}
		
		if(string.IsNullOrEmpty(www.error)){
			ad.gameObject.GetComponent<RawImage>().texture=www.texture;
		}
	}
	
	
	
	/// <summary>
	/// Because any successful reply yields an 80-character string, only a failed request counts as
	/// offline.
	/// </summary>
	public bool IsInternetConnected(){
		try {
			string html = GetHtmlFromUri("http://www.google.com");
			if (html==string.Empty){
				return false;
			}else{
				return true;
			}
		}
		catch (IOException){
			return false ;
		}
	}

	public string GetHtmlFromUri(string resource){
		string           html = string.Empty;
		HttpWebRequest  req = (HttpWebRequest)WebRequest.Create(resource);
		try{
			using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse()){
				bool           isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
				if (isSuccess){
					using (StreamReader reader = new StreamReader(resp.GetResponseStream())){
						char[] cs = new char[80];
						reader.Read(cs, 0, cs.Length);
						foreach(char ch in cs){
							html +=ch;
						}
					}
				}
			}
		}catch{
			return string.Empty;
		}
		return html;
	}

	private void CheckIfIndianUser(){
		List< MyPluginManager.InAppItem> inAppItemList=null;
		if(plugObj){
			inAppItemList = MyPluginManager.GetMyInAppItems();
			if(inAppItemList!=null && inAppItemList.Count>0){
				// Only the first in-app item is checked; with no plugin object or an empty list,
				// isIndianUser stays false.
				isIndianUser=inAppItemList[0].currencyCode.Trim().ToUpper().Equals("INR");
			}
		}
	}
}
