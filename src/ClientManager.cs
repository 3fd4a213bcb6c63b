/*
 * A single persistent component sends JSON POST requests to a game back end and turns each reply
 * into a typed object for a caller-supplied callback. Each PostX method adds a Basic Authorization
 * header built from the two key settings, starts a WWW request and hands it to a matching
 * coroutine. The coroutine waits for completion, parses the body with JsonUtility into that
 * endpoint's response class and calls back with (object, false), or with (null, true) on a
 * transport error. The nested Serializable classes are the request and response shapes. A shared
 * flag records whether a connectivity probe last succeeded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using UnityEngine.UI;
using System;
using System.IO;
using System.Net;


/// <summary>
/// Callers reach it through the static instance set in Awake, so it must sit on a scene object
/// before any request is made.
/// </summary>
public class ClientManager : MonoBehaviour {

	/// <summary>
	/// These are passed in by callers as the url argument of the PostX methods; the class does not
	/// pick an endpoint itself.
	/// </summary>
	public const string url_sign_up = "http://logic.gameservice.example/signup";
	public const string url_login = "http://logic.gameservice.example/login";
	public const string url_user_settings = "http://logic.gameservice.example/user_setting";
	public const string url_user_authentication = "http://logic.gameservice.example/user_authentication";
	public const string url_inapp_purchase = "http://logic.gameservice.example/in_app_purchase";
	public const string url_leaderboard = "http://logic.gameservice.example/search_point";
	public const string url_socialid_check = "http://logic.gameservice.example/social_login";
	public const string url_get_events = "http://logic.gameservice.example/events";
	public const string url_get_events_matches = "http://logic.gameservice.example/events/matches";
	public const string url_get_events_match_result = "http://logic.gameservice.example/events/match_summary";
	public const string url_mycareer_create_player = "http://logic.gameservice.example/create_my_career";
	public const string url_mycareer_get_player = "http://logic.gameservice.example/get_my_career";
	public const string url_mycareer_update_player = "http://logic.gameservice.example/update_my_career";
	public const string url_mycareer_add_friend = "http://logic.gameservice.example/add_friends";
	public const string url_mycareer_delete_friend = "http://logic.gameservice.example/delete_friend";
	public const string url_mycareer_get_friends = "http://logic.gameservice.example/get_friend";
	public const string url_update_primary_career = "http://logic.gameservice.example/update_primary_career";
	public const string url_fetch_all_ad_campaigns = "http://logic.gameservice.example/campaign";
	public const string url_campaign_ad_tracking = "http://logic.gameservice.example/campaign_tracking";


	// Read from the settings GAME_SERVER_ACCESS_KEY and GAME_SERVER_SECRET_KEY; the built-in values
	// stay as their defaults.
	private static readonly string myAccessKey = Environment.GetEnvironmentVariable ("GAME_SERVER_ACCESS_KEY") ?? "YOUR_ACCESS_KEY";
	private static readonly string mySecretKey = Environment.GetEnvironmentVariable ("GAME_SERVER_SECRET_KEY") ?? "YOUR_SECRET_KEY";

	// RESPONSE CODES
	public const string RESPONSE_CODE_INVALID_JSON_INPUT = "10001";
	public const string RESPONSE_CODE_KEY_MISMATCH = "10002";
	public const string RESPONSE_CODE_FORM_VALIDATION_ERROR = "10003";
	public const string RESPONSE_CODE_TRY_AGAIN = "10004";
	/// <summary>
	/// The codes are strings, matching the string response_code field that every response class
	/// carries, so callers compare them as text, not as numbers.
	/// </summary>
	public const string RESPONSE_CODE_SIGNUP_SUCCESSFUL = "10011";
	public const string RESPONSE_CODE_LOGIN_SUCCESSFUL = "10012";
	public const string RESPONSE_CODE_USER_SETTINGS_SUCCESSFUL = "10013";
	public const string RESPONSE_CODE_USER_AUTHENTICATION_SUCCESSFUL = "10014";
	public const string RESPONSE_CODE_INAPP_LOG_SUCCESSFUL = "10015";
	public const string RESPONSE_CODE_LEADERBOARD_FETCH_SUCCESSFUL = "10018";
	public const string RESPONSE_CODE_EVENTS_FETCH_SUCCESSFUL = "10019";
	public const string RESPONSE_CODE_EVENTS_MACTHES_SUCCESSFUL = "10020";
	public const string RESPONSE_CODE_EVENTS_MACTH_RESULT_SUCCESSFUL = "10021";
	public const string RESPONSE_CODE_SOCIAL_ID_NEW_USER = "10022";
	public const string RESPONSE_CODE_SOCIAL_ID_SUCCESSFUL = "10023";
	public const string RESPONSE_CODE_MYCAREER_CREATE_SUCCESSFUL = "10028";
	public const string RESPONSE_CODE_MYCAREER_GET_SUCCESSFUL = "10029";
	/// <summary>
	/// The MyCareer codes are not in feature order (create 10028, update 10024), so a code cannot
	/// be worked out from another by arithmetic.
	/// </summary>
	public const string RESPONSE_CODE_MYCAREER_UPDATE_SUCCESSFUL = "10024";
	public const string RESPONSE_CODE_MYCAREER_ADD_FRIEND_SUCCESSFUL = "10025";
	public const string RESPONSE_CODE_MYCAREER_DELETE_FRIEND_SUCCESSFUL = "10026";
	public const string RESPONSE_CODE_MYCAREER_GET_FRIEND_SUCCESSFUL = "10027";
	public const string RESPONSE_CODE_FETCH_AD_CAMPAIGNS_SUCCESSFUL = "10050";
	public const string RESPONSE_CODE_AD_CAMPAIGN_TRACKING_SUCCESSFUL = "10051";



	// EXCEPTION MSG
	public const string UNKNOWN_ERROR_MSG = "Some unknown error! Please try again after sometime...";

	// RESPONSE OBJECT
	private Response curResponseObj;

	// INTERNET AVAILABILITY
    bool isInternetAvailable;

    string deviceId;
	string deviceType;
	string loginType;
	string socialId;
	string gender;
	string age;
	string country;
	string versionCode;

	// CLASS INSTANCE
	public static ClientManager instance;

	/// <summary>
	/// To make sure that the ClientManager does not gets destroyed when the scene changes
	/// </summary>
	void Awake()
	{
		// The first ClientManager to wake up becomes the shared instance; later ones reach the
		// else branch.
		if (instance == null) 
		{
			instance = this;
		}
		else if (instance != this)
		{
			// A second copy, for example one brought in when its scene reloads, removes its whole
			// GameObject, so only one instance ever owns the coroutines.
			Destroy(gameObject);
			// Returning here keeps the copy being destroyed from also being marked to survive
			// scene loads.
			return;
		}
		// Passing the component marks its GameObject, so the instance and any coroutines it is
		// running survive scene changes.
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Sends json to url and reports a parsed Response through callback; it returns at once, and
	/// the callback runs on a later frame once WaitForWWW sees the request finish.
	/// </summary>
	public void PostData(string json, string url, POST_DATA_CALLBACK callback)
	{
		try
		{
			// The header value is Base64 of "access:secret" in UTF-8; for keys "ab" and "cd" the
			// string "ab:cd" encodes to "YWI6Y2Q=", giving "Basic YWI6Y2Q=".
			string authStr = myAccessKey + ":" + mySecretKey;
			string encodedAuthStr = Convert.ToBase64String(Encoding.UTF8.GetBytes(authStr));

			Dictionary<string, string> headers = new Dictionary<string, string>();
			// Content-Type tells the server to read the body as JSON; it is sent on every request
			// along with the Authorization header.
			headers.Add("Content-Type", "application/json");
			headers.Add("Authorization", "Basic " + encodedAuthStr);

			byte[] POST_BYTES = Encoding.UTF8.GetBytes(json);

			// Supplying a body makes WWW send a POST; the request starts here and WaitForWWW only
			// waits for it.
			WWW www = new WWW(url, POST_BYTES, headers);

			// The coroutine belongs to this MonoBehaviour, so it stops if this component's
			// GameObject is destroyed before the reply arrives, and the callback is then never
			// invoked.
			StartCoroutine(WaitForWWW(www, callback));

		}
		catch(UnityException e){
			// Only UnityException is caught; in that case the message is logged and the callback
			// is not invoked, so the caller gets no reply at all.
			Debug.Log(e.Message);
		}	
	}

	/// <summary>
	/// Waits for one request and maps its result to exactly one callback: a parsed object with
	/// false, or null with true.
	/// </summary>
	IEnumerator WaitForWWW(WWW www, POST_DATA_CALLBACK callback)
	{
		// Yielding a WWW resumes this coroutine once the download is done, in success or failure.
		yield return www;

		string responseStr = String.Empty;
		// An empty or null error string is treated as success, and only then is the body parsed.
		if (String.IsNullOrEmpty(www.error))
		{
			responseStr = www.text;

			// JsonUtility fills only the fields whose names match JSON keys; missing keys leave
			// strings and nested objects null, so callers should check result before using it.
			Response resp = JsonUtility.FromJson<Response> (responseStr);
			callback(resp, false);
		}
		else
		{
			responseStr = www.error;
			// On failure the callback gets no error text, only the isError flag.
			callback(null, true);
		}
	}

	/// <summary>
	/// Same request path as PostData, but the reply is parsed as ResponseMyCareer for the career
	/// fetch and update endpoints.
	/// </summary>
	public void PostMyCareerData(string json, string url, POST_MYCAREER_DATA_CALLBACK callback)
	{
		try
		{
			string authStr = myAccessKey + ":" + mySecretKey;
			string encodedAuthStr = Convert.ToBase64String(Encoding.UTF8.GetBytes(authStr));

			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "application/json");
			headers.Add("Authorization", "Basic " + encodedAuthStr);

			byte[] POST_BYTES = Encoding.UTF8.GetBytes(json);

			WWW www = new WWW(url, POST_BYTES, headers);

			StartCoroutine(WaitForMyCareerWWW(www, callback));

		}
		catch(UnityException e){
			Debug.Log(e.Message);
		}	
	}

	IEnumerator WaitForMyCareerWWW(WWW www, POST_MYCAREER_DATA_CALLBACK callback)
	{
		yield return www;

		string responseStr = String.Empty;
		if (String.IsNullOrEmpty(www.error))
		{
			responseStr = www.text;

			// ResponseMyCareer expects my_career as a JSON array; a reply holding a single object
			// there would not fill it.
			ResponseMyCareer resp = JsonUtility.FromJson<ResponseMyCareer> (responseStr);
			callback(resp, false);
		}
		else
		{
			responseStr = www.error;
			callback(null, true);
		}
	}


	/// <summary>
	/// Same request path again, but parsed as ResponseMyCareerNewUser, whose my_career is one
	/// object rather than an array.
	/// </summary>
	public void PostMyCareerCreateUserData(string json, string url, POST_MYCAREER_CREATE_USER_DATA_CALLBACK callback)
	{
		try
		{
			string authStr = myAccessKey + ":" + mySecretKey;
			string encodedAuthStr = Convert.ToBase64String(Encoding.UTF8.GetBytes(authStr));

			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "application/json");
			headers.Add("Authorization", "Basic " + encodedAuthStr);

			byte[] POST_BYTES = Encoding.UTF8.GetBytes(json);

			WWW www = new WWW(url, POST_BYTES, headers);

			StartCoroutine(WaitForCreateMyCareerWWW(www, callback));

		}
		catch(UnityException e){
			Debug.Log(e.Message);
		}	
	}

	IEnumerator WaitForCreateMyCareerWWW(WWW www, POST_MYCAREER_CREATE_USER_DATA_CALLBACK callback)
	{
		yield return www;

		string responseStr = String.Empty;
		if (String.IsNullOrEmpty(www.error))
		{
			responseStr = www.text;

			// Choosing this class over ResponseMyCareer matters because the create reply carries a
			// single career object.
			ResponseMyCareerNewUser resp = JsonUtility.FromJson<ResponseMyCareerNewUser> (responseStr);
			callback(resp, false);
		}
		else
		{
			responseStr = www.error;
			callback(null, true);
		}
	}

	/// <summary>
	/// Sends a friends request and parses the reply as ResponseFriendsData, with the caller's
	/// position and the other entries nested under get_my_friends.
	/// </summary>
	public void PostMyCareerFriendsData(string json, string url, POST_MYCAREER_FRIENDSDATA_CALLBACK callback)
	{
		try
		{
			string authStr = myAccessKey + ":" + mySecretKey;
			string encodedAuthStr = Convert.ToBase64String(Encoding.UTF8.GetBytes(authStr));

			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "application/json");
			headers.Add("Authorization", "Basic " + encodedAuthStr);

			byte[] POST_BYTES = Encoding.UTF8.GetBytes(json);

			WWW www = new WWW(url, POST_BYTES, headers);

			StartCoroutine(WaitForMyCareerFriendsWWW(www, callback));

		}
		catch(UnityException e){
			Debug.Log(e.Message);
		}	
	}

	IEnumerator WaitForMyCareerFriendsWWW(WWW www, POST_MYCAREER_FRIENDSDATA_CALLBACK callback)
	{
		yield return www;

		string responseStr = String.Empty;
		if (String.IsNullOrEmpty(www.error))
		{
			responseStr = www.text;

			ResponseFriendsData resp = JsonUtility.FromJson<ResponseFriendsData> (responseStr);
			callback(resp, false);
		}
		else
		{
			responseStr = www.error;
			callback(null, true);
		}
	}

	/// <summary>
	/// Leaderboard variant; the reply is parsed as LeaderboardResponse and errors are also written
	/// to the log.
	/// </summary>
	public void PostLeaderboardData(string json, string url, POST_LBDATA_CALLBACK callback)
	{
		try
		{
			string authStr = myAccessKey + ":" + mySecretKey;
			string encodedAuthStr = Convert.ToBase64String(Encoding.UTF8.GetBytes(authStr));

			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "application/json");
			headers.Add("Authorization", "Basic " + encodedAuthStr);

			byte[] POST_BYTES = Encoding.UTF8.GetBytes(json);

			WWW www = new WWW(url, POST_BYTES, headers);

			StartCoroutine(LBWaitForWWW(www, callback));

		}
		catch(UnityException e){
			Debug.Log(e.Message);
		}	
	}

	IEnumerator LBWaitForWWW(WWW www, POST_LBDATA_CALLBACK callback)
	{
		yield return www;

		string responseStr = String.Empty;
		if (String.IsNullOrEmpty(www.error))
		{
			responseStr = www.text;

			LeaderboardResponse resp = JsonUtility.FromJson<LeaderboardResponse> (responseStr);
			callback(resp, false);
		}
		else
		{
			responseStr = www.error;
			callback(null, true);
			// The log runs after the callback, so it still appears if the callback changes scenes
			// or state.
			Debug.Log("FAILURE RESP: " + responseStr);
		}
	}

	/// <summary>
	/// Events variant; the reply is parsed as EventsFetchResponse with an events_list array.
	/// </summary>
	public void PostEventsData(string json, string url, POST_EVENTSDATA_CALLBACK callback)
	{
		try
		{
			string authStr = myAccessKey + ":" + mySecretKey;
			string encodedAuthStr = Convert.ToBase64String(Encoding.UTF8.GetBytes(authStr));

			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "application/json");
			headers.Add("Authorization", "Basic " + encodedAuthStr);

			byte[] POST_BYTES = Encoding.UTF8.GetBytes(json);

			WWW www = new WWW(url, POST_BYTES, headers);

			StartCoroutine(EventsWaitForWWW(www, callback));

		}
		catch(UnityException e){
			Debug.Log(e.Message);
		}	
	}

	IEnumerator EventsWaitForWWW(WWW www, POST_EVENTSDATA_CALLBACK callback)
	{
		yield return www;

		string responseStr = String.Empty;
		if (String.IsNullOrEmpty(www.error))
		{
			responseStr = www.text;

			EventsFetchResponse resp = JsonUtility.FromJson<EventsFetchResponse> (responseStr);
			callback(resp, false);
		}
		else
		{
			responseStr = www.error;
			callback(null, true);
		}
	}

	/// <summary>
	/// Event-matches variant; the reply is parsed as MatchFetchResponse with a matches_list array.
	/// </summary>
	public void PostEventMatchesData(string json, string url, POST_EVENTMACTHESDATA_CALLBACK callback)
	{
		try
		{
			string authStr = myAccessKey + ":" + mySecretKey;
			string encodedAuthStr = Convert.ToBase64String(Encoding.UTF8.GetBytes(authStr));

			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "application/json");
			headers.Add("Authorization", "Basic " + encodedAuthStr);

			byte[] POST_BYTES = Encoding.UTF8.GetBytes(json);

			WWW www = new WWW(url, POST_BYTES, headers);

			StartCoroutine(EventMatchesWaitForWWW(www, callback));

		}
		catch(UnityException e){
			Debug.Log(e.Message);
		}	
	}

	IEnumerator EventMatchesWaitForWWW(WWW www, POST_EVENTMACTHESDATA_CALLBACK callback)
	{
		yield return www;

		string responseStr = String.Empty;
		if (String.IsNullOrEmpty(www.error))
		{
			responseStr = www.text;

			MatchFetchResponse resp = JsonUtility.FromJson<MatchFetchResponse> (responseStr);
			callback(resp, false);
		}
		else
		{
			responseStr = www.error;
			callback(null, true);
		}
	}


	/// <summary>
	/// Ad-campaign variant; unlike the others it logs both the raw success body and the failure
	/// text.
	/// </summary>
	public void PostFetchAdCampaignsData(string json, string url, POST_FETCH_AD_CAMPAIGNS_CALLBACK callback)
	{
		try
		{
			string authStr = myAccessKey + ":" + mySecretKey;
			string encodedAuthStr = Convert.ToBase64String(Encoding.UTF8.GetBytes(authStr));

			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "application/json");
			headers.Add("Authorization", "Basic " + encodedAuthStr);

			byte[] POST_BYTES = Encoding.UTF8.GetBytes(json);

			WWW www = new WWW(url, POST_BYTES, headers);

			StartCoroutine(WaitForFetchAdCampaignsWWW(www, callback));

		}
		catch(UnityException e){
			Debug.Log(e.Message);
		}	
	}

	IEnumerator WaitForFetchAdCampaignsWWW(WWW www, POST_FETCH_AD_CAMPAIGNS_CALLBACK callback)
	{
		yield return www;

		string responseStr = String.Empty;
		if (String.IsNullOrEmpty(www.error))
		{
			responseStr = www.text;
			Debug.Log("SUCCESS RESP: " + responseStr);

			// ResponseFetchAdCampaigns holds result as a top-level array of campaigns, not as an
			// object wrapping one.
			ResponseFetchAdCampaigns resp = JsonUtility.FromJson<ResponseFetchAdCampaigns> (responseStr);
			callback(resp, false);
		}
		else
		{
			responseStr = www.error;
			callback(null, true);
			Debug.Log("FAILURE RESP: " + responseStr);
		}
	}


	/// <summary>
	/// Sets the current response object.
	/// </summary>
	/// <param name="responseObj">Response object.</param>
	public void SetCurResponseObj(Response responseObj) {
		// The stored Response is a single shared slot: whatever sets it last wins, and
		// GetCurResponseObj returns null until something sets it.
		this.curResponseObj = responseObj;
	}

	/// <summary>
	/// Returns the current response object.
	/// </summary>
	/// <returns>Response object.</returns>
	public Response GetCurResponseObj() {
		return this.curResponseObj;
	}

	/// <summary>
	/// Sets the Internet connection status.
	/// </summary>
	/// <param name="status">true/false status.</param>
	public void SetInternetStatus(bool status) {
		// Both CheckInternetConnection and CheckInternet write this flag; it stays false until one
		// of them has completed.
		this.isInternetAvailable = status;
	}

	/// <summary>
	/// Returns the Internet connection status.
	/// </summary>
	/// <returns>true/false status.</returns>
	public bool IsInternetAvailable() {
		// Returns the last recorded probe result, not a live check; call CheckInternet first and
		// allow time for it to finish.
		return this.isInternetAvailable;
	}

	/// <summary>
	/// This method checks for Internet availability.
	/// </summary>
	/// <returns>The internet connection.</returns>
	IEnumerator CheckInternetConnection()
	{
		// Coroutine form of the probe: it issues a GET to a fixed public address and waits a frame
		// at a time for it.
		WWW www = new WWW("http://google.com");
		yield return www;

		// Any error string, including an HTTP failure reported by WWW, records the network as
		// unavailable.
		if (www.error != null)
		{
			Debug.Log("NO INTERNET");
            this.SetInternetStatus(false);
		}
		else
		{
			Debug.Log("INTERNET AVAILABLE");
            this.SetInternetStatus(true);
		}
	}

    /// <summary>
    /// Returns immediately; the flag changes only when the background task finishes, so reading
    /// IsInternetAvailable straight after this call gives the previous result.
    /// </summary>
    public void CheckInternet()
    {
        // The probe runs off the main thread, so a slow network can't freeze the game.
        System.Threading.Tasks.Task.Run(() =>
        {
            // The blocking request inside IsInternetConnected is why this runs in a task and not
            // on the calling frame.
            if (IsInternetConnected())
            {
                this.SetInternetStatus(true);
            }
            else
            {
                this.SetInternetStatus(false);
            }
        });
    }

    /// <summary>
    /// Blocking check: it reports true when GetHtmlFromUri returns any non-empty text, which
    /// happens only when the server answered with a 2xx status.
    /// </summary>
    public bool IsInternetConnected()
    {
        try
        {
            string htmlCode = this.GetHtmlFromUri("http://www.google.com");

            // An empty string is GetHtmlFromUri's signal for a non-2xx status or any exception
            // during the request.
            if (htmlCode == String.Empty)
            {
                return false;
            }

            return true;

        }
        catch (IOException)
        {
            return false;
        }
    }

    /// <summary>
    /// Performs a synchronous GET and returns up to the first 80 characters of the body, or an
    /// empty string when the request does not succeed.
    /// </summary>
    public string GetHtmlFromUri(string resource)
    {
        string html = String.Empty;
        // Create is outside the try, so a malformed address throws to the caller instead of
        // returning empty.
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        try
        {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                // Accepts statuses 200 through 298; for example 204 passes, while a 404 normally
                // makes GetResponse throw and ends up in the catch below.
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                if (isSuccess)
                {
                    using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                    {
                        //We will read data via the response stream
                        char[] cs = new char[80];
                        // A single Read fills at most 80 characters and may fill fewer; the rest
                        // of the body is not read.
                        reader.Read(cs, 0, cs.Length);
                        // All 80 slots are appended, so unread slots add '\0' characters and a 2xx
                        // reply always yields an 80-character, non-empty string.
                        foreach (char ch in cs)
                        {
                            html += ch;
                        }
                    }
                }
            }
        }
        catch
        {
            // Every exception, including timeouts and WebException for error statuses, collapses
            // to the empty-string result.
            return String.Empty;
        }
        return html;
    }

	/// <summary>
	/// Request payload for the account endpoints; JsonUtility.ToJson writes these field names as
	/// the JSON keys, so renaming a field changes what the server receives.
	/// </summary>
	[Serializable]
	public class User
	{
		public string fullname;
		public string username;
		public string email;
		public string password;
		public string device_id;
		public string device_type;
		public string login_type;
		public string social_id;
		public string gender;
		public string age;
		public string country;
		public string version_code;
	}

	/// <summary>
	/// In-app purchase log payload; every value, including cost and the purchase time, is sent as a
	/// string.
	/// </summary>
	[Serializable]
	public class InAppPurchase
	{
		public string user_id;
		public string in_app_id;
		public string cost;
		public string in_app_name;
		public string version_code;
		public string purchase_datetime;
	}

	// COMMON RESPONSE
	[Serializable]
	public class Response
	{
		/// <summary>
		/// Shared reply shape parsed by WaitForWWW; response_code is compared against the
		/// RESPONSE_CODE constants above.
		/// </summary>
		public string response_code;
		public string message;
		/// <summary>
		/// Null when the reply has no result key, such as on an error code.
		/// </summary>
		public Result result;
	}

	/// <summary>
	/// Account data returned with login and settings replies; any part the server leaves out stays
	/// null after parsing.
	/// </summary>
	[Serializable]
	public class Result
	{
		public string user_id;
		public string username;
		public UserSettings user_setting;
		public AppVersionCode app_version_code;
		public string current_coins;
	}

	/// <summary>
	/// Every stat and unlock flag is a string, so callers must parse numbers and flags themselves,
	/// and an absent key stays null rather than "0".
	/// </summary>
	[Serializable]
	public class UserSettings
	{
		public string user_id;
		public string current_xps;
		public string current_coins;
		public string current_gems;
		public string matches_played;
		public string matches_won;
		public string matches_lost;
		public string matches_tied;
		public string tournaments_won;
		public string momawards_won;
		public string mosawards_won;
		public string fifties;
		public string centuries;
		public string double_centuries;
		public string runs_scored;
		public string balls_faced;
		public string fours;
		public string sixes;
		public string wickets_taken;
		public string hatrick_wickets;
		public string maiden_overs;
		public string extras;
		public string balls_bowled;
		public string unlocked_stadium_ids;
		public string unlocked_format_ids;
		public string last_unlocked_user_challenge_id;
		public string career_challenge_status;
		public string is_wc_unlocked;
		public string is_wct20_unlocked;
		public string is_asiacup_unlocked;
		public string is_champiostrophy_unlocked;
		public string is_plc_unlocked;
		public string is_ppl_unlocked;
		public string is_bpl_unlocked;
		public string is_apl_unlocked;
		public string is_championsleague_unlocked;
		public string is_mybattles_unlocked;
		public string is_dressingroom_unlocked;
	}

	/// <summary>
	/// Per-platform version codes and descriptions returned alongside the account result.
	/// </summary>
	[Serializable]
	public class AppVersionCode
	{
		public string android_version_code;
		public string ios_version_code;
		public string android_description;
		public string ios_description;
	}

	// LEADERBOARD RESPONSE
	[Serializable]
	public class Leaderboard
	{
		/// <summary>
		/// Leaderboard request body: whose rank to centre on and an optional search_key.
		/// </summary>
		public string user_id;
		public string search_key;
	}

	[Serializable]
	public class LeaderboardResponse
	{
		/// <summary>
		/// Reply parsed by LBWaitForWWW.
		/// </summary>
		public string response_code;
		public string message;
		public LeaderboardResult result;
	}

	[Serializable]
	public class LeaderboardResult
	{
		/// <summary>
		/// The caller's own entry is kept separate from the other users' array.
		/// </summary>
		public LeaderdboardPoint mypoint;
		public LeaderdboardPoint[] other_user_point;
	}

	[Serializable]
	public class LeaderdboardPoint
	{
		/// <summary>
		/// Field names must match the server keys exactly, spelling included, or JsonUtility leaves
		/// them null.
		/// </summary>
		public string userd_id;
		public string username;
		public string myrank;
		public string current_xps;
		public string runs_scored;
		public string balls_faced;
		public string fours;
		public string sixes;
		public string fifties;
		public string centuries;
		public string double_centuries;
		public string matches_played;
		public string matches_won;
		public string matches_lost;
		public string matches_tied;
		public string tournaments_won;
		public string momawards_won;
		public string mosawards_won;
		public string balls_bowled;
		public string wickets_taken;
		public string hatrick_wickets;
		public string maiden_over;
	}

	// SOCIAL ID CHECK
	[Serializable]
	public class SocialIdCheck
	{
		/// <summary>
		/// Body for the social-login check; its reply codes are RESPONSE_CODE_SOCIAL_ID_NEW_USER or
		/// RESPONSE_CODE_SOCIAL_ID_SUCCESSFUL.
		/// </summary>
		public string social_id;
	}

	// EVENTS FETCH

	[Serializable]
	public class FetchEvents
	{
		/// <summary>
		/// Request body for url_get_events.
		/// </summary>
		public string user_id;
	}

	[Serializable]
	public class FetchMatches
	{
		/// <summary>
		/// Same fields as FetchEventMatches, so either serializes to identical JSON.
		/// </summary>
		public string user_id;
		public string event_id;
	}

	[Serializable]
	public class FetchEventMatches
	{
		public string user_id;
		public string event_id;
	}

	[Serializable]
	public class InsertMatchResult
	{
		/// <summary>
		/// Body that reports a match outcome by match and team ids.
		/// </summary>
		public string user_id;
		public string match_info_id;
		public string event_id;
		public string match_number;
		public string winning_team_id;
		public string selected_team_id;
	}

	[Serializable]
	public class LiveEvent
	{
		/// <summary>
		/// One entry of EventsFetchResult.events_list; dates and counts stay strings.
		/// </summary>
		public string event_info_id;
		public string event_id;
		public string event_name;
		public string event_start_date;
		public string event_end_date;
		public string total_matches;
		public string host_team_id;
		public string status;
		public string created_on;
		public string updated_on;
	}

	[Serializable]
	public class LiveMatches
	{
		/// <summary>
		/// One entry of MatchFetchResult.matches_list; the team counts and percentages arrive as
		/// strings and need parsing before any arithmetic.
		/// </summary>
		public string match_info_id;
		public string event_id;
		public string match_number;
		public string match_start_date;
		public string match_expiry_date;
		public string match_rewards;
		public string winning_team_id;
		public string selected_team_id;
		public string match_format;
		public string player_team_type;
		public string player_team_id;
		public string opponent_team_type;
		public string opponent_team_id;
		public string total_overs;
		public string stadium_id;
		public string pitch_id;
		public string weather_id;
		public string difficulty;
		public string status;
		public string created_on;
		public string updated_on;
		public string player_team_count;
		public string opponent_team_count;
		public string player_percentage;
		public string opponent_percentage;
	}

	[Serializable]
	public class EventsFetchResponse
	{
		/// <summary>
		/// Reply parsed by EventsWaitForWWW.
		/// </summary>
		public string response_code;
		public string message;
		public EventsFetchResult result;
	}

	[Serializable]
	public class MatchFetchResponse
	{
		/// <summary>
		/// Reply parsed by EventMatchesWaitForWWW.
		/// </summary>
		public string response_code;
		public string message;
		public MatchFetchResult result;
	}

	[Serializable]
	public class EventsFetchResult
	{
		public LiveEvent[] events_list;
	}

	[Serializable]
	public class MatchFetchResult
	{
		public LiveMatches[] matches_list;
	}


	// MYCAREER PLAYER - CREATE/FETCH/UPDATE

	[Serializable]
	public class MyCareerUserData
	{
		/// <summary>
		/// Outgoing career record; unlike MyCareerFetchedUserData it also carries username.
		/// </summary>
		public string username;
		public string user_id;
		public string career_id;
		public string name;
		public string gender;
		public string jersey_info;
		public string nationality;
		public string face_id;
		public string role;
		public string batting_order;
		public string batting_style;
		public string bowling_style;
		public string batting_type;
		public string bowling_type;
		public string batting_skill;
		public string bowling_skill;
		public string is_captain;
		public string is_wicket_keeper;
		public string experience_mark;
		public string international_rank;
		public string matches_played;
		public string matches_won;
		public string tournaments_won;
		public string momawards_won;
		public string mosawards_won;
		public string runs_scored;
		public string balls_faced;
		public string times_out;
		public string batting_average;
		public string fours;
		public string sixes;
		public string fifties;
		public string centuries;
		public string double_centuries;
		public string balls_bowled;
		public string wickets_taken;
		public string hatrick_wickets;
		public string maiden_overs;
		public string extras_bowled;
		public string misc1;
		public string misc2;
		public string misc3;
		public string primary_career;
	}

	[Serializable]
	public class MyCareerFetchedUserData
	{
		/// <summary>
		/// Career record as returned by the server, used both in the array reply and in the
		/// single-object create reply.
		/// </summary>
		public string career_id;
        public string user_id;
		public string name;
		public string gender;
		public string jersey_info;
		public string nationality;
		public string face_id;
		public string role;
		public string batting_order;
		public string batting_style;
		public string bowling_style;
		public string batting_type;
		public string bowling_type;
		public string batting_skill;
		public string bowling_skill;
		public string is_captain;
		public string is_wicket_keeper;
		public string experience_mark;
		public string international_rank;
		public string matches_played;
		public string matches_won;
		public string tournaments_won;
		public string momawards_won;
		public string mosawards_won;
		public string runs_scored;
		public string balls_faced;
		public string times_out;
		public string batting_average;
		public string fours;
		public string sixes;
		public string fifties;
		public string centuries;
		public string double_centuries;
		public string balls_bowled;
		public string wickets_taken;
		public string hatrick_wickets;
		public string maiden_overs;
		public string extras_bowled;
		public string misc1;
		public string misc2;
		public string misc3;
		public string primary_career;
	}

	[Serializable]
	public class FetchMyCareer
	{
		public string user_id;
	}

	[Serializable]
	public class ResponseMyCareer
	{
		public string response_code;
		public string message;
		public ResponseMyCareerResult result;
	}

	[Serializable]
	public class ResponseMyCareerResult
	{
		/// <summary>
		/// An array, since a user can hold several careers.
		/// </summary>
		public MyCareerFetchedUserData[] my_career;
	}

	[Serializable]
	public class ResponseMyCareerNewUser
	{
		public string response_code;
		public string message;
		public ResponseMyCareerResultNewUser result;
	}

	[Serializable]
	public class ResponseMyCareerResultNewUser
	{
		/// <summary>
		/// A single object, matching the create reply's shape.
		/// </summary>
		public MyCareerFetchedUserData my_career;
	}

	// MYCAREER FRIENDS - ADD/DELETE/FETCH

	[Serializable]
	public class AddFriend
	{
		/// <summary>
		/// Adds a friend by username on behalf of user_id.
		/// </summary>
		public string user_id;
		public string username;
	}

	[Serializable]
	public class RemoveFriend
	{
		/// <summary>
		/// Removal is keyed by board_friend_id and career_id, both taken from a fetched FriendData
		/// entry.
		/// </summary>
		public string user_id;
		public string board_friend_id;
		public string career_id;
	}

	[Serializable]
	public class FetchFriendsData
	{
		/// <summary>
		/// Fetch body; search_key narrows the returned friend list.
		/// </summary>
		public string user_id;
		public string search_key;
	}

	[Serializable]
	public class ResponseFriendsData
	{
		public string response_code;
		public string message;
		public ResponseFriendsResult result;
	}

	[Serializable]
	public class ResponseFriendsResult
	{
		public GetMyFriends get_my_friends;
	}

	[Serializable]
	public class GetMyFriends
	{
		/// <summary>
		/// The caller's own standing, kept apart from the other entries just as in
		/// LeaderboardResult.
		/// </summary>
		public FriendData myposition;
		public FriendData[] other_user_point;
	}

	[Serializable]
	public class FriendData
	{
		public string user_id;
		public string username;
		public string name;
		public string position;
		public string board_friend_id;
		public string career_id;
		public string international_rank;
		public string matches_played;
		public string matches_won;
		public string tournaments_won;
		public string momawards_won;
		public string mosawards_won;
		public string runs_scored;
		public string balls_faced;
		public string times_out;
		public string batting_average;
		public string fours;
		public string sixes;
		public string fifties;
		public string centuries;
		public string double_centuries;
		public string balls_bowled;
		public string wickets_taken;
		public string hatrick_wickets;
		public string maiden_overs;
		public string extras_bowled;
	}

	// FETCH ALL CAMPAIGNS
	[Serializable]
	public class FetchAdCampaigns
	{
		/// <summary>
		/// platform is sent as given; nothing in this class checks it.
		/// </summary>
		public string user_id;
		public string platform;
	}

	[Serializable]
	public class ResponseFetchAdCampaigns
	{
		public string response_code;
		public string message;
		/// <summary>
		/// A JSON array at the result key; an object there leaves it unfilled.
		/// </summary>
		public ResponseFetchAdCampaignsResult[] result;
	}

	[Serializable]
	public class ResponseFetchAdCampaignsResult
	{
		public string campaign_id;
		public string name;
		public string type;
		public string description;
		public string platform;
		public string link_text;
		public string ads_url;
		public string total_impression;
		public string total_click;
		public string total_ads_view;
		public string status;
		public string start_date;
		public string end_date;
		public string created_on;
		public string updated_on;
		public string image;
	}

	// TRACK AD CAMPAIGN
	[Serializable]
	public class TrackCampaignAd
	{
		/// <summary>
		/// Tracking body for one campaign; variation and platform are sent as plain strings.
		/// </summary>
		public string user_id;
		public string campaign_id;
		public string variation;
		public string platform;
	}

	[Serializable]
	public class ResponseTrackCampaignAd
	{
		public string response_code;
		public string message;
		/// <summary>
		/// Nests a full Response as result, so its fields parse only when the server sends the same
		/// shape.
		/// </summary>
		public Response result;
	}

	// CALLBACK DELEGATES FOR DATA PARSING
	public delegate void POST_DATA_CALLBACK(Response respObj, bool isError);
	/// <summary>
	/// Each callback gets the parsed reply with false, or null with true on a transport error, so
	/// check isError before touching the object.
	/// </summary>
	public delegate void POST_LBDATA_CALLBACK(LeaderboardResponse lbRespObj, bool isError);
	public delegate void POST_EVENTSDATA_CALLBACK(EventsFetchResponse eventsRespObj, bool isError);
	public delegate void POST_EVENTMACTHESDATA_CALLBACK(MatchFetchResponse eventMacthesRespObj, bool isError);
	public delegate void POST_MYCAREER_DATA_CALLBACK(ResponseMyCareer respObj, bool isError);
	public delegate void POST_MYCAREER_CREATE_USER_DATA_CALLBACK(ResponseMyCareerNewUser respObj, bool isError);
	public delegate void POST_MYCAREER_FRIENDSDATA_CALLBACK(ResponseFriendsData respObj, bool isError);
	public delegate void POST_FETCH_AD_CAMPAIGNS_CALLBACK(ResponseFetchAdCampaigns respObj, bool isError);

}
