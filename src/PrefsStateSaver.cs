/*
 * Keeps the player's progress (coins, score, purchase flags, unlocked vehicles and levels, current
 * vehicle and level) in one Rijndael-encrypted XML file under the persistent data path. PrefsState
 * is the serialized record and owns the encrypt and decrypt round trip. Each outer method loads
 * and decrypts the whole file, reads or changes one field, and writers save the whole record back.
 * A write changes its field only when the stored deviceId equals this device's identifier, but the
 * file is rewritten either way. A separate PlayerPrefs flag, kept outside the file, records
 * whether a saved match should be loaded.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class PrefsStateSaver {
	private const string LOAD_PREFS_STATE = "LOAD_PREFS_STATE";
	private const string XML_FILE = "pss.xml";

    /// <summary>
    /// Public fields become XML elements under a prefs_state root. The flags and the coin and score
    /// totals are kept as strings, so readers parse them, and the unlocked lists are "id;id;"
    /// strings.
    /// </summary>
    [XmlRoot ("prefs_state")]
	public class PrefsState {
		public string deviceId;
		public string prefs_iap_remads = "false";
		public string prefs_iap_vehicles = "false";
		public string prefs_iap_levels = "false";
		public int	prefs_cur_veh_id = 1;
		public int	prefs_cur_level = 1;
		public string total_coins = "0";
		public string total_score = "0";
		public string unlocked_vehicles = string.Empty;
		public string unlocked_levels = string.Empty;
		public string misc = string.Empty;

		public PrefsState() {
		}

		public void Save(string fileName) {
			EncryptAndSerialize(this, fileName);
		}

		/// <summary>
		/// The key and the IV are both the UTF-16 bytes of the same literal, two bytes per
		/// character. DecryptAndDeserialize derives them the same way, so changing one side alone
		/// leaves existing files unreadable. FileMode.Create overwrites any earlier file.
		/// </summary>
		public static void EncryptAndSerialize(object obj, string fileName) {
			UnicodeEncoding uEncoding = new UnicodeEncoding();
			string password = "CHANGEME";
			byte[] key = uEncoding.GetBytes(password);
			RijndaelManaged rijndael = new RijndaelManaged();
			using(FileStream stream = System.IO.File.Open(fileName, FileMode.Create)) {
				using(CryptoStream cryptoStream = new CryptoStream(stream, rijndael.CreateEncryptor(key, key), CryptoStreamMode.Write))
				{
					// Disposing the CryptoStream writes the final padded block, so it has to be
					// disposed before the file stream closes.
					XmlSerializer serializer = new XmlSerializer(obj.GetType());
					serializer.Serialize(cryptoStream, obj);
				}
				
				stream.Close();
			}
		}
			
		/// <summary>
		/// A missing file, or one that fails to decrypt or deserialize, yields a fresh default
		/// record stamped with this device's identifier. Malformed XML and file-load errors return
		/// null instead, which is why every caller still checks for null.
		/// </summary>
		public static PrefsState Load(string fileName) {
			XmlSerializer serializer = new XmlSerializer(typeof(PrefsState));
			if(File.Exists(fileName))
			{
				try 
				{
					// The decrypted text is re-encoded as UTF-8 so the XmlReader can read it from
					// memory.
					Byte[] container = System.Text.Encoding.UTF8.GetBytes(DecryptAndDeserialize(fileName));
					using(MemoryStream m = new MemoryStream(container))
					{
						XmlReaderSettings settings = new XmlReaderSettings();
						// With no resolver, external DTDs and entities named in the file are not
						// fetched.
						settings.XmlResolver = null;
						using(XmlReader xmlReader = XmlReader.Create(m, settings))
						{
							return serializer.Deserialize(xmlReader) as PrefsState;
						}
					}
				}
				catch(System.IO.FileNotFoundException)
				{
					return null;
				}
				catch(System.Xml.XmlException)
				{
					return null;
				}
				catch(System.IO.FileLoadException)
				{
					return null;
				}
				catch(CryptographicException)
				{
				}
				catch(InvalidOperationException)
				{
				}
			}
			
			// A first run has no file yet, and a truncated or corrupted one no longer reads: either
			// starts from the defaults, tied to this device.
			return new PrefsState { deviceId = SystemInfo.deviceUniqueIdentifier };
		}

		/// <summary>
		/// FileMode.Open throws when the file is absent, so Load checks that it exists first. The
		/// reader detects the encoding and returns the whole decrypted stream as one string.
		/// </summary>
		public static string DecryptAndDeserialize(string filename)
		{
			using FileStream fStream = new FileStream (filename, FileMode.Open);
			StreamReader sr = new StreamReader(fStream);
			UnicodeEncoding uEncoding = new UnicodeEncoding ();
			string password = "CHANGEME";
			byte[] key = uEncoding.GetBytes (password);
			RijndaelManaged rijndael = new RijndaelManaged ();
			string xmlString = string.Empty;
			using (CryptoStream cryptoStream = new CryptoStream (fStream, rijndael.CreateDecryptor (key, key), CryptoStreamMode.Read)) {
				using (StreamReader reader = new StreamReader(cryptoStream))
				{
					xmlString = reader.ReadToEnd ();
				}
			}
			sr.Close ();
			fStream.Close ();
			return xmlString;
		}
	}

	private string GetFilePath() {
		return Application.persistentDataPath + "/" + XML_FILE;
	}

	private string GetiPhoneDocumentsPath() {
		// Drops the last five characters, then everything from the last slash onward. For example,
		// "/var/x/App.app/Data" becomes "/var/x/App.app", then "/var/x", and returns
		// "/var/x/Documents".
		string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
		path = path.Substring(0, path.LastIndexOf('/'));
		return path + "/Documents";
	}

	/// <summary>
	/// A null record is replaced by a fresh default one, whose deviceId is left unset, before
	/// saving.
	/// </summary>
	public void SaveMyPrefs(PrefsState matchState) {
        if (matchState == null) matchState = new PrefsState();
		matchState.Save(GetFilePath());
	}

	public PrefsState LoadMatchState() {
		PrefsState matchState = PrefsState.Load(GetFilePath());
		return matchState;
	}

	/// <summary>
	/// Every getter decrypts and parses the whole file again. Nothing is cached, so each value
	/// reflects the last save.
	/// </summary>
	public string GetPrefsRemAdsValue() {
		PrefsState matchState = PrefsState.Load(GetFilePath());
		if (matchState == null) return "false";
		return matchState.prefs_iap_remads;
	}

	public string GetPrefsAllVehiclesValue() {
		PrefsState matchState = PrefsState.Load(GetFilePath());
		if (matchState == null) return "false";
		return matchState.prefs_iap_vehicles;
	}

	public string GetPrefsAllLevelsUnlockValue() {
		PrefsState matchState = PrefsState.Load(GetFilePath());
		if (matchState == null) return "false";
        try
        {
            return matchState.prefs_iap_levels;
        }catch(System.Exception e)
        {
        }
        return "false";
	}

	public int GetPrefsTotalCoins() {
		PrefsState matchState = PrefsState.Load(GetFilePath());
		if (matchState == null) return 0;
		// int.Parse throws on a non-numeric string. The stored default is "0".
		return int.Parse(matchState.total_coins);
    }

	public string GetPrefsUnlockedVehicles() {
		PrefsState matchState = PrefsState.Load(GetFilePath());
		if (matchState == null) return string.Empty;
		return matchState.unlocked_vehicles;
	}

	public string GetPrefsUnlockedLevels() {
		PrefsState matchState = PrefsState.Load(GetFilePath());
		if (matchState == null) return string.Empty;
        try
        {
            return matchState.unlocked_levels;
        }catch(System.Exception e)
        {
        }
        return string.Empty;
	}

	public string GetPrefsDeviceId() {
		PrefsState matchState = PrefsState.Load(GetFilePath());
		// Returns the string "false" when nothing loads, the same fallback that the flag getters
		// use.
		if (matchState == null) return "false";
		return matchState.deviceId;
	}

	public int GetPrefsCurVehId() {
		PrefsState matchState = PrefsState.Load(GetFilePath());
		if (matchState == null) return 1;
		return matchState.prefs_cur_veh_id;
	}

	public int GetPrefsCurLevel() {
		PrefsState matchState = PrefsState.Load (GetFilePath ());
		if (matchState == null)
			return 1;
		return matchState.prefs_cur_level;
	}


	/// <summary>
	/// Stored in PlayerPrefs as 1 or 0. IsLoadMatchEnabled treats a missing key as 0, which reads
	/// as false.
	/// </summary>
	public void SetLoadMatch(bool load) {
		PlayerPrefs.SetInt(LOAD_PREFS_STATE, load == true ? 1 : 0);
	}

	public bool IsLoadMatchEnabled() {
		return PlayerPrefs.GetInt(LOAD_PREFS_STATE, 0) == 1;
	}

	/// <summary>
	/// Unlike SaveMyPrefs, a null record writes nothing and leaves the file as it is.
	/// </summary>
	public void SaveMatchState(PrefsState matchState) {
		if (matchState == null) return; // nothing to save
		matchState.Save(GetFilePath());
	}

	/// <summary>
	/// Produces plain, unencrypted XML text in memory and touches no file.
	/// </summary>
	private string GetXML<T>(T obj) {
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		string output = string.Empty;
		using(StringWriter sw = new StringWriter())
		{
			using(XmlWriter xmlWriter = XmlWriter.Create(sw))
			{
				serializer.Serialize(xmlWriter, obj);
				xmlWriter.Flush();
				output = sw.ToString();

			}
		}
		return output;
	}

	/// <summary>
	/// After deletion, the next Load finds no file and returns defaults for this device.
	/// </summary>
	public void DeleteFile() {
		string filePath = GetFilePath();
		if (File.Exists(filePath))
			File.Delete(filePath);
	}

	/// <summary>
	/// For example, a stored total of "120" plus 30 coins saves "150". When the deviceId differs,
	/// the loaded record is saved back unchanged.
	/// </summary>
	public void AddCoins(int coins) {
		PrefsState matchState = PrefsState.Load(GetFilePath());
		int total_coins = 0;
		int updated_coins = 0;
		
		if (matchState != null) {

			if (matchState.deviceId.Equals(SystemInfo.deviceUniqueIdentifier)) {
				total_coins = Int32.Parse (matchState.total_coins);
				updated_coins = total_coins + coins;
				matchState.total_coins = updated_coins.ToString ();
				Debug.Log ("matchState.total_coins=" + matchState.total_coins);
			}
		}
		SaveMyPrefs (matchState);
	}

	/// <summary>
	/// There is no lower bound: a stored "10" minus 30 saves "-20".
	/// </summary>
	public void DeductCoins(int coins) {
		PrefsState matchState = PrefsState.Load(GetFilePath());
		int total_coins = 0;
		int updated_coins = 0;
		
		if (matchState != null) {
			if (matchState.deviceId.Equals(SystemInfo.deviceUniqueIdentifier)) {
				total_coins = Int32.Parse (matchState.total_coins);
				updated_coins = total_coins - coins;
				matchState.total_coins = updated_coins.ToString ();
			}
		}
		SaveMyPrefs (matchState);
	}
	
	/// <summary>
	/// Appends the id and a semicolon, so "2;" with id 5 becomes "2;5;". An id that is already
	/// present is appended again.
	/// </summary>
	public void UpdateVehicles(int id) {
		
		PrefsState matchState = PrefsState.Load(GetFilePath());
		string vehicles = string.Empty;
		if (matchState != null) {

			if (matchState.deviceId.Equals(SystemInfo.deviceUniqueIdentifier)) {
				vehicles = matchState.unlocked_vehicles;
				vehicles = vehicles + id + ";";
				matchState.unlocked_vehicles = vehicles;
            }
		}
		SaveMyPrefs (matchState);
	}

	public void UpdateLevels(int id) {
		PrefsState matchState = PrefsState.Load(GetFilePath());
		string levels = string.Empty;
		if (matchState != null) {
			if (matchState.deviceId.Equals(SystemInfo.deviceUniqueIdentifier)) {
                try
                { 
				    levels = matchState.unlocked_levels;
				    levels = levels + id + ";";
				    matchState.unlocked_levels = levels;
                }catch(Exception e)
                {
                }
			}
		}
		SaveMyPrefs (matchState);
	}

	public void SetTotalScore(int total) {
		PrefsState matchState = PrefsState.Load(GetFilePath());
		if (matchState != null) {
			if (matchState.deviceId.Equals(SystemInfo.deviceUniqueIdentifier)) {
				matchState.total_score = total.ToString();
			}
		}
		SaveMyPrefs (matchState);
	}

	/// <summary>
	/// The status string is stored as given. The getters return it verbatim, so the stored text is
	/// whatever callers pass.
	/// </summary>
	public void SetRemAdsPurchase(string status) {
		PrefsState matchState = PrefsState.Load(GetFilePath());
		if (matchState != null) {
			if (matchState.deviceId.Equals(SystemInfo.deviceUniqueIdentifier)) {
				matchState.prefs_iap_remads = status.ToString();
			}
		}
		SaveMyPrefs (matchState);
	}

	public void SetUnlockVehiclesPurchase(string status) {
		PrefsState matchState = PrefsState.Load(GetFilePath());
		if (matchState != null) {
			if (matchState.deviceId.Equals(SystemInfo.deviceUniqueIdentifier)) {
				matchState.prefs_iap_vehicles = status.ToString();
			}
		}
		SaveMyPrefs (matchState);
	}

	public void SetUnlockLevelsPurchase(string status) {
		PrefsState matchState = PrefsState.Load(GetFilePath());
		if (matchState != null) {
			if (matchState.deviceId.Equals(SystemInfo.deviceUniqueIdentifier)) {
                try
                {
				    matchState.prefs_iap_levels = status.ToString();
                }catch(Exception e)
                {
                }
			}
		}
		SaveMyPrefs (matchState);
	}

	/// <summary>
	/// The id is stored without any range check. GetPrefsCurVehId falls back to 1 only when nothing
	/// loads.
	/// </summary>
	public void SetCurVehId(int id) {
		PrefsState matchState = PrefsState.Load(GetFilePath());
		if (matchState != null) {
			if (matchState.deviceId.Equals(SystemInfo.deviceUniqueIdentifier)) {
				matchState.prefs_cur_veh_id = id;
			}
		}
		SaveMyPrefs (matchState);
	}

	public void SetCurLevel(int level) {
		PrefsState matchState = PrefsState.Load (GetFilePath ());
		if (matchState != null) {
			if (matchState.deviceId.Equals (SystemInfo.deviceUniqueIdentifier)) {
				matchState.prefs_cur_level = level;
			}
		}
		SaveMyPrefs (matchState);
	}
}
