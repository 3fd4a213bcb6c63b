/*
 * Keeps a small token ledger and device identifier in an encrypted XML file under the app's
 * persistent data folder, plus one load flag in PlayerPrefs. Every public token method re-reads
 * the whole file through PrefsState.Load, changes fields on the returned object and writes it all
 * back through PrefsState.Save, so nothing is cached between calls. A missing or unreadable file
 * comes back from Load as null, and each caller picks its own fallback for that case.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System;
using UnityEngine;


public class MyXMLPrefs {

	const string LOAD_MY_PREFS_STATE = "LOAD_MY_PREFS_STATE";

	const string XML_FILE = "myps.xml";

	public MyXMLPrefs(){
	}

    private string GetFilePath()
    {
        // Every read and write in this class goes through this one path, so all of them see the
        // same file.
        return Application.persistentDataPath + "/" +  XML_FILE;
    }

    private string GetiPhoneDocumentsPath()
    {
        // Your game has read+write access to /var/mobile/Applications/XXXXXXXXXXXXXXX/Documents
        // Application.dataPath returns              ".app/Data"
        string _filepath = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
        // Strip "/Data" from path
        _filepath = _filepath.Substring(0, _filepath.LastIndexOf('/'));
        // Then add "/Documents"
        return _filepath + "/Documents";
    }

    public void SaveMyPrefs(PrefsState matchState)
    {
        // A null argument still writes a file, holding a fresh default state.
        if (matchState == null)
            matchState = new PrefsState();
        matchState.Save(GetFilePath());
    }

    public void SavePrefsTokens(int tokens){
        // With no readable file, a new state is built, so the stored count is replaced, not added
        // to.
        PrefsState matchState = PrefsState.Load(GetFilePath());
        if(matchState!=null){
            matchState.deviceId = SystemInfo.deviceUniqueIdentifier;
            matchState.prefs_tokens = tokens.ToString();
        }else{
            matchState = new PrefsState();
            matchState.deviceId = SystemInfo.deviceUniqueIdentifier;
            matchState.prefs_tokens = tokens.ToString();
        }
        SaveMyPrefs(matchState);
    }

    public void SetPrefsTokensUsed(int value)
    {
        PrefsState matchState = PrefsState.Load(GetFilePath());
        // Nothing is written when no readable file exists, so the flag cannot create the file.
        if (matchState != null)
        {
            matchState.is_prefs_tokens_used = value.ToString();
            SaveMyPrefs(matchState);
        }
    }

    public void AddTokens(int tokens){

        PrefsState matchState = PrefsState.Load(GetFilePath());
        int currentTokens = 0;
        int newTokens = 0;
        if(matchState!=null){
            matchState.deviceId = SystemInfo.deviceUniqueIdentifier;
            // int.Parse throws if a loaded file has no numeric prefs_tokens, for example a file
            // first written by SetPrefsTokensUsed's sibling SaveMyPrefs(null).
            currentTokens = int.Parse(matchState.prefs_tokens);
            newTokens = currentTokens + tokens;
            matchState.prefs_tokens = newTokens.ToString();

        }else{
            matchState = new PrefsState();
            matchState.deviceId = SystemInfo.deviceUniqueIdentifier;
            // A new state has a null prefs_tokens, so TryParse fails and leaves currentTokens at
            // 0; AddTokens(5) with no file stores "5", while a stored "10" becomes "15".
            int.TryParse(matchState.prefs_tokens, out currentTokens);
            newTokens = currentTokens + tokens;
            matchState.prefs_tokens = newTokens.ToString();

        }
        SaveMyPrefs(matchState);
    }


    /// <summary>
    /// Deduct the specified tokens.
    /// </summary>
    /// <param name="tokens">Tokens.</param>
    public void DeductTokens(int tokens){

        PrefsState matchState = PrefsState.Load(GetFilePath());
        int currentTokens = 0;
        int newTokens = 0;
        if(matchState!=null){
            matchState.deviceId = SystemInfo.deviceUniqueIdentifier;
            currentTokens = int.Parse(matchState.prefs_tokens);
            // No lower bound is applied: a stored "3" minus 5 is saved as "-2".
            newTokens = currentTokens - tokens;
            matchState.prefs_tokens = newTokens.ToString();

        }else{
            matchState = new PrefsState();
            matchState.deviceId = SystemInfo.deviceUniqueIdentifier;
            // With no file this starts from 0, so DeductTokens(4) stores "-4".
            int.TryParse(matchState.prefs_tokens, out currentTokens);
            newTokens = currentTokens - tokens;
            matchState.prefs_tokens = newTokens.ToString();
        }
        SaveMyPrefs(matchState);
    }

    public PrefsState LoadMatchState()
    {
        PrefsState matchState = PrefsState.Load(GetFilePath());
        return matchState;
    }

    /// <summary>
    /// Gets the prefs tokens.
    /// </summary>
    /// <returns>The prefs tokens.</returns>
    public int GetPrefsTokens(){
        PrefsState matchState = PrefsState.Load(GetFilePath());
        if(matchState!=null){
            return int.Parse(matchState.prefs_tokens);
        }else{
            // -1 tells callers that no readable file exists, as distinct from a real count of 0.
            return -1;
        }
    }

    public string GetPrefsDeviceId(){
        PrefsState matchState = PrefsState.Load(GetFilePath());
        if(matchState!=null){
            return matchState.deviceId;
        }else{
            // Returns the literal text "false", not a bool, when no readable file exists.
            return "false";
        }
    }

    public int IsPrefsTokensUsed(){
        PrefsState matchState = PrefsState.Load(GetFilePath());
        if(matchState!=null){
            Debug.Log("IsPrefsTokensUsed="+matchState.is_prefs_tokens_used);
            return int.Parse(matchState.is_prefs_tokens_used);
        }else{
            // With no readable file this reports 0, the same value a new state's default "0"
            // parses to.
            return 0;
        }
    }


    public void SetLoadMatch(bool load)
    {
        // This flag lives in PlayerPrefs, not in the encrypted file, so DeleteFile leaves it
        // untouched.
        PlayerPrefs.SetInt(LOAD_MY_PREFS_STATE, load ? 1 : 0);
    }

    public bool IsLoadMatchEnabled()
    {
        return PlayerPrefs.GetInt(LOAD_MY_PREFS_STATE, 0) == 1;
    }

    public void SaveMatchState(PrefsState matchState)
    {
        // Unlike SaveMyPrefs, a null argument writes nothing and leaves any existing file as it
        // is.
        if (matchState == null)
            return;
        matchState.Save(GetFilePath());
    }

    private string GetXML<T>(T obj)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        string xml = string.Empty;
        // The StringWriter is read inside the using block, after Serialize returns, so the text
        // holds the whole document.
        using (var sww = new StringWriter())
        using (XmlWriter writer = XmlWriter.Create(sww))
        {
            serializer.Serialize(writer, obj);
            xml = sww.ToString();
        }
        return xml;
    }

    /// <summary>
    /// Deletes the old file in Persistent Data path.
    /// </summary>
    public void DeleteFile(){
        string path = GetFilePath();
        // The existence check keeps a repeat call from doing anything; after deletion, Load
        // returns null until the next save.
        if (File.Exists(path)){
            File.Delete(path);
        }
    }



    /// <summary>
    /// The XML root element name is fixed here, so files written and read by Load must agree on it.
    /// </summary>
    [XmlRoot("prefs_state")]
    public class PrefsState
    {
        public string deviceId;
        public string prefs_tokens;
        /// <summary>
        /// Defaults to "0" so IsPrefsTokensUsed can parse a state whose flag was never set.
        /// </summary>
        public string is_prefs_tokens_used = "0";
        public PrefsState() {
            
        }

        public void Save(string fileName)
        {
            PrefsState.EncryptAndSerialize(this, fileName);
        }

        public static void EncryptAndSerialize(object obj, string fileName)
        {
            // The same key bytes serve as both key and IV, and DecryptAndDeserialize must derive
            // identical bytes or Load fails with a CryptographicException.
            string newKey = "KEY_HERE";
            UnicodeEncoding BytesConverter = new UnicodeEncoding();
            byte[] KeyBytes = BytesConverter.GetBytes(newKey);
            RijndaelManaged DataEncrypter = new RijndaelManaged();

            // FileMode.Create truncates any older file. The CryptoStream is disposed before the
            // file, which writes the final padded block that decryption needs.
            using (FileStream fileHandle = File.Open(fileName, FileMode.Create))
            using (CryptoStream CryptoStream = new CryptoStream(fileHandle, DataEncrypter.CreateEncryptor(KeyBytes, KeyBytes), CryptoStreamMode.Write))
            {
                XmlSerializer serializer = new XmlSerializer(obj.GetType());
                serializer.Serialize(CryptoStream, obj);
            }
        }

        public static PrefsState Load(string fileName)
        {
            XmlSerializer mySerializer = new XmlSerializer(typeof(PrefsState));
            if (File.Exists(fileName))
            {
                try
                {
				// The decrypted text is turned back into UTF-8 bytes so the serializer can read it
				// from a stream.
				byte[] xmlBytes = System.Text.Encoding.UTF8.GetBytes (DecryptAndDeserialize(fileName));
                    using (MemoryStream memStream = new MemoryStream(xmlBytes))
                    {
                        return mySerializer.Deserialize(memStream) as PrefsState;
                    }
                }
                catch (System.IO.FileNotFoundException)
                {
                    return null;
                }
                catch (System.Xml.XmlException)
                {
                    return null;
                }
                catch (System.IO.FileLoadException)
                {
                    return null;
                }
                catch (CryptographicException)
                {
                    return null;
                }
                catch (InvalidOperationException)
                {
                    return null;
                }

            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Decrypts the specified file and returns its contents.
        /// </summary>
        /// <returns>The decrypted contents.</returns>
        /// <param name="filename">Filename.</param>
        public static string DecryptAndDeserialize(string filename)
        {
            using FileStream fileToDeserializeFrom = new FileStream(filename, FileMode.Open);
            StreamReader sr = new StreamReader(fileToDeserializeFrom);
            string newKey = "KEY_HERE";
            UnicodeEncoding BytesConverter = new UnicodeEncoding();
            byte[] KeyBytes = BytesConverter.GetBytes(newKey);
            RijndaelManaged DataDecrypter = new RijndaelManaged();
            string returnValue = string.Empty;
            using (CryptoStream CryptoStream = new CryptoStream(fileToDeserializeFrom, DataDecrypter.CreateDecryptor(KeyBytes, KeyBytes), CryptoStreamMode.Read))
            {
                using (StreamReader StreamReader = new StreamReader(CryptoStream))
                {
                    returnValue = StreamReader.ReadToEnd();                    
                }

            }
            sr.Close();
            fileToDeserializeFrom.Close();
            return returnValue;
        }
    }//.end class

}//.end class
