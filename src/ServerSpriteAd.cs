/*
 * Holds one ad slot's campaign id and engagement URL, both set from outside, and posts tracking
 * events for that slot. Enabling the object posts an impression, TrackClick posts a button click,
 * and OnEngagementWindowClick posts a URL event and then opens the stored URL. A post is skipped
 * when no client manager has been set or when a synchronous probe request to a fixed site returns
 * no text. The platform code sent is the iOS one on iPhone players and the Android one everywhere
 * else.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Net;
using System.IO;

/**
 * serverad
 */
public class ServerSpriteAd : MonoBehaviour {
        
	public enum AD_TYPE{BUTTON_UI,ENGAGEMENT_UI,TEXTURE}
	public AD_TYPE adType;
	public enum AD_FORMAT{Sprite,Texture,RawImage}
	public AD_FORMAT adFormat;
	
	public int delay=2;
	public string adUnitname;
	private ClientManager  clientManager;
	private ClientManager.ResponseFetchAdCampaigns responseObj;
	private ClientManager.ResponseFetchAdCampaignsResult[] results;
	public HomeManager homeManager;
	public bool hideIfNoInternet;
	private string usrname=string.Empty;

	/// <summary>
	/// Variation codes sent as the tracking type: impression, button click and URL opened.
	/// </summary>
	public const string AD_IMPRESSION="1";
	public const string AD_BUTTON_CLICK="2";
	public const string AD_URL="3";
	
	private string engagementURL=string.Empty;
	private string campaignId=string.Empty;
	
	public void SetClientManager(ClientManager manager){
		clientManager =manager;
	}

    void OnEnable ()
    {
		// Track engadgement
		if(clientManager!=null){
			// An enable that happens before SetClientManager has been called posts nothing.
			TrackServerAdData(GetCampaignId(),AD_IMPRESSION,GetPlatform());
		}
    }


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
				// Status 200 through 298 counts as success; any other status leaves html empty.
				bool           isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
				if (isSuccess){
					using (StreamReader reader = new StreamReader(resp.GetResponseStream())){
						// Reads at most 80 characters, but all 80 slots are appended, including
						// unfilled '\0' ones, so any successful reply yields an 80-character
						// string.
						char[] cs = new char[80];
						reader.Read(cs, 0, cs.Length);
						foreach(char ch in cs){
							html +=ch;
						}
					}
				}
			}
		}catch{
			// Any failure returns empty, including an error status, which GetResponse reports by
			// throwing.
			return string.Empty;
		}
		return html;
	}

	public void TrackClick(){
		// TrackServerAdData repeats this probe, so a click makes two blocking requests.
		if (IsInternetConnected()){
			TrackServerAdData(GetCampaignId(),AD_BUTTON_CLICK,GetPlatform());
		}
    }

    public void OnEngagementWindowClick (string adUnitname){
		string url=GetEngagementURL();Debug.Log("engagementURL= "+url);
        // An empty URL, the default until SetEngagementURL runs, posts nothing and opens nothing.
        if(url.Length>0){
			TrackServerAdData(GetCampaignId(),AD_URL,GetPlatform());
            Application.OpenURL(url);
        }
    }

	public void SetEngagementURL(string url){
		engagementURL=url;
	}
	private string GetEngagementURL(){
		return engagementURL;
	}

	public void SetCampaignId(string id){
		campaignId=id;
	}
	private string GetCampaignId(){
		return campaignId;
	}

	public bool HideIfNoInternet(){
		return hideIfNoInternet;
	}

	public string GetPlatform(){
		if(Application.platform == RuntimePlatform.Android){
			return ServerSpriteAdInitializer.AD_CAMPAIGN_PLATFORM_ANDROID;
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			return ServerSpriteAdInitializer.AD_CAMPAIGN_PLATFORM_IOS;
		}else{
			// Platforms other than Android and iPhone report the Android code.
			return ServerSpriteAdInitializer.AD_CAMPAIGN_PLATFORM_ANDROID;
		}
	}

	/**
	 * Make a POST request to track IMG and BTN Clicks
	 */
	public void TrackServerAdData(string campaign_id,string type,string platform){
		if(clientManager==null){
			return;
		}
		if(!IsInternetConnected()){
			return;
		}
		ClientManager.TrackCampaignAd trackData= new ClientManager.TrackCampaignAd();
		 trackData.user_id="1";
		 trackData.variation=type;
		trackData.campaign_id=campaign_id;
		trackData.platform=platform;
		
		 string input =  JsonUtility.ToJson(trackData);
		clientManager.PostData(input,"http://logic.gameserver.example/campaign_tracking",
			delegate(ClientManager.Response responseObj, bool isError){
				// The tracking-success code is the only reply treated as success; other codes are
				// ignored silently.
				if(responseObj.response_code.Equals(ClientManager.RESPONSE_CODE_AD_CAMPAIGN_TRACKING_SUCCESSFUL)){
					Debug.Log("TYPE_"+type+" AD TRACKING SUCCESSFUL");
				}
				return;
			});	
	}


}
