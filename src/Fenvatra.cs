/*
 * Bridges a Unity game and a native Android SDK in both directions. Outgoing, each static method
 * creates an AndroidJavaClass for either the Fenvatra or the FenvatraUnity Java class and calls a
 * static Java method, turning dictionaries into JSON strings first. Incoming, one persistent
 * GameObject serves as the target: the lazily created singleton registers its name with native
 * code in Awake. Native code then reaches the public instance callbacks by that name; they parse
 * the string payload and raise static C# events. A static development-mode flag turns on debug
 * logging and is passed as the last argument to most FenvatraUnity calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Static bridge between the game and the Android Fenvatra SDK; outgoing calls go through
/// AndroidJavaClass, and incoming native messages arrive on the public callback methods below.
/// </summary>
public class Fenvatra : MonoBehaviour {

    public static readonly string FENVATRA_UNITY_SDK_VERSION = "1.3.84";
	
	/// <summary>
	/// The events are static, so handlers stay attached across scene loads until removed; each
	/// callback checks for null because an event with no handlers is null.
	/// </summary>
	public static event Action<FenvatraMatch> openMatchEvent;
    public static event Action<bool> isFenvatraEnabledEvent;
    public static event Action<Dictionary<string, string>> customQueryEvent;
    public static event Action<long> updateBadgeNumberEvent;
    public static event Action exitWebAppEvent;
    public static event Action<string> doStuffEvent;
    public static event Action<FenvatraReportAndReplayResult> reportAndReplayResultEvent;

    /// <summary>
    /// Defaults to false, so logging stays off and native calls receive false until
    /// setIsFenvatraDevelopmentMode changes it.
    /// </summary>
    private static bool isFenvatraDevelopmentMode;

    private static Fenvatra _sharedInstance;
    /// <summary>
    /// The first read creates the GameObject and component, so isFenvatraEnabled, customQuery and
    /// Create all bring the singleton, and its native registration, into existence.
    /// </summary>
    private static Fenvatra sharedInstance {
        get {
            if (_sharedInstance == null) {
                _sharedInstance = CreateFenvatra();
            }
            return _sharedInstance;
        }
    }

    /// <summary>
    /// Unity runs Awake while AddComponent attaches the component in CreateFenvatra, so the name is
    /// registered before sharedInstance returns. DontDestroyOnLoad keeps the object, and so the
    /// registered name, alive across scene changes.
    /// </summary>
    void Awake() {
        DontDestroyOnLoad(this.gameObject);
        setFenvatraMatchListenerGameObject(this.gameObject);
    }

    public void fenvatraEnabledCallback(string isFenvatraEnabledString) {
        Log("Test log i fenvatraEnabledCallback");
        // Only the exact lowercase text "true" gives true; "True", "1" or null all give false.
        bool result = "true" == isFenvatraEnabledString;
        if (isFenvatraEnabledEvent != null) {
            isFenvatraEnabledEvent(result);
        }
    }

    /// <summary>
    /// A null payload is dropped. Otherwise the one parsed match goes to openMatchEvent and also,
    /// inside a result built with the parameterless constructor, to reportAndReplayResultEvent, so
    /// replay subscribers hear about newly started matches too.
    /// </summary>
    public void fenvatraMatchStartCallback(string fenvatraMatchJson) {
        if (fenvatraMatchJson != null) {
            FenvatraMatch fenvatraMatch = new FenvatraMatch(fenvatraMatchJson);
            if (openMatchEvent != null) {
                openMatchEvent(fenvatraMatch);
            }
            if (reportAndReplayResultEvent != null) {
                FenvatraReportAndReplayResult prevGameResult = new FenvatraReportAndReplayResult();
                prevGameResult.match = fenvatraMatch;
                reportAndReplayResultEvent(prevGameResult);
            }
        }
    }

    /// <summary>
    /// The parameter is ignored; only the arrival of the message matters.
    /// </summary>
    public void exitWebAppCallback(string param) {
        if (exitWebAppEvent != null) {
            exitWebAppEvent();
        }
    }

    public void doStuffCallback(string what) {
        if (doStuffEvent != null) {
            doStuffEvent(what);
        }
    }

    public void fenvatraReportAndReplayCallback(string fenvatraReportAndReplayResultJson) {
        // The JSON is parsed only when a handler exists, so payloads that arrive with no
        // subscriber are never read.
        if (reportAndReplayResultEvent != null && fenvatraReportAndReplayResultJson != null) {
            FenvatraReportAndReplayResult fenvatraReportAndReplayResult = new FenvatraReportAndReplayResult(fenvatraReportAndReplayResultJson);
            reportAndReplayResultEvent(fenvatraReportAndReplayResult);
        }
    }

    /// <summary>
    /// Errors come through the same event as normal results: the errorMessage and
    /// localizedErrorMessage fields of the JSON object are copied onto a result built with the
    /// parameterless constructor.
    /// </summary>
    public void fenvatraErrorMessageCallback(string errorMessageJson) {
        if (errorMessageJson != null && reportAndReplayResultEvent != null) {
            FenvatraReportAndReplayResult fenvatraReportAndReplayResult = new FenvatraReportAndReplayResult();
            var json = JSON.Parse(errorMessageJson);
            fenvatraReportAndReplayResult.errorMessage = json["errorMessage"];
            fenvatraReportAndReplayResult.localizedErrorMessage = json["localizedErrorMessage"];
            reportAndReplayResultEvent(fenvatraReportAndReplayResult);
        }
            
    }

    public void updateBadgeNumberCallback(string badgeNumberString) {
        // Parsing happens before the subscriber check. For example, "12" gives 12, but null throws
        // ArgumentNullException, "12a" throws FormatException, and a value beyond the long range
        // throws OverflowException, even when nobody listens.
        long badgeNumber = long.Parse(badgeNumberString);
        if (updateBadgeNumberEvent != null) {
            updateBadgeNumberEvent(badgeNumber);
        }
    }

    public void customQueryCallback(string queryResultString) {
        // jsonStringToDictionary casts the parse result to JSONClass, so the reply has to be a
        // JSON object at its top level.
        Dictionary<string, string> queryResultDictionary = jsonStringToDictionary(queryResultString);
        if (customQueryEvent != null) {
            customQueryEvent(queryResultDictionary);
        }
    }

    /// <summary>
    /// Only the sharedInstance getter calls this, which keeps one instance while _sharedInstance
    /// stays set.
    /// </summary>
    private static Fenvatra CreateFenvatra() {
        // The GUID suffix keeps the object name unique, because native code addresses this object
        // by name (see isFenvatraEnabled).
        GameObject fenvatraGameObject = new GameObject("Fenvatra-AB0D23BE-95FE-4AD8-ABB5-4D626C9F69A4");
        return fenvatraGameObject.AddComponent<Fenvatra>();
    }

    public static void Create() {
        // The property is read only to force creation and the native registration in Awake, so the
        // singleton exists before native code needs somewhere to send its callbacks.
        Fenvatra fenvatra = Fenvatra.sharedInstance;
    }

    public static bool getIsFenvatraDevelopmentMode() {
        // Every read logs while the flag is on, so calling this often produces a lot of log
        // output.
        if (isFenvatraDevelopmentMode) {
            Debug.Log("isFenvatraDevelopmentMode: " + isFenvatraDevelopmentMode);
        }
        return isFenvatraDevelopmentMode;
    }

    public static void setIsFenvatraDevelopmentMode(bool isFenvatraDevelopmentMode) {
        // The new value applies to later calls only; native code learns it just through the flag
        // argument passed by each FenvatraUnity call.
        Fenvatra.isFenvatraDevelopmentMode = isFenvatraDevelopmentMode;
    }

    /// <summary>
    /// Version of this C# wrapper; getFenvatraSDKVersion asks the native library for its own
    /// version.
    /// </summary>
    public static string getFenvatraUnitySDKVersion() {
        return FENVATRA_UNITY_SDK_VERSION;
    }

    public static string getFenvatraSDKVersion() {
        // Each call looks up the Java class anew; nothing is cached between calls.
        AndroidJavaClass fenvatraClass = new AndroidJavaClass("com.fenvatra.sdk.Fenvatra");
        string fenvatraSDKVersion = fenvatraClass.CallStatic<string>("getFenvatraSDKVersion");
        if (isFenvatraDevelopmentMode) {
            Debug.Log("fenvatraSDKVersion: " + fenvatraSDKVersion);
        }
        return fenvatraSDKVersion;
    }

    public static bool isFenvatraGame() {
        if (isFenvatraDevelopmentMode) {
            Debug.Log("isFenvatraGame");
        }
        AndroidJavaClass fenvatraClass = new AndroidJavaClass("com.fenvatra.sdk.Fenvatra");
        bool isFenvatraGameBool = fenvatraClass.CallStatic<bool>("isFenvatraGame");
        if (isFenvatraDevelopmentMode) {
            Debug.Log("isFenvatraGame: " + isFenvatraGameBool);
        }
        return isFenvatraGameBool;
    }

    public static void createChallenge() {
        if (isFenvatraDevelopmentMode) {
            Debug.Log("createChallenge");
        }

        AndroidJavaClass fenvatraClass = new AndroidJavaClass("com.fenvatra.sdk.Fenvatra");
        fenvatraClass.CallStatic("createChallenge");
    }

    public static void createChallenge(Dictionary<string, string> gameSettings) {
        // A null dictionary produces a null JSON string, and that null is passed to native code as
        // is.
        String gameSettingsJsonString = dictionaryToJsonString(gameSettings);
        if (isFenvatraDevelopmentMode) {
            Debug.Log("createChallenge gameSettings: " + gameSettingsJsonString);
        }

        // Note the FenvatraUnity class here, while the no-argument overload calls Fenvatra.
        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        fenvatraUnityClass.CallStatic("createChallenge", gameSettingsJsonString);
    }

    public static void setCampaign(string campaign) {
        if (isFenvatraDevelopmentMode) {
            Debug.Log("setCampaign: " + campaign);
        }

        AndroidJavaClass fenvatraClass = new AndroidJavaClass("com.fenvatra.sdk.Fenvatra");
        fenvatraClass.CallStatic("setCampaign", campaign);
    }

    public static void setCustomLocale(string customLocale) {
        if (isFenvatraDevelopmentMode) {
            Debug.Log("setCustomLocale: " + customLocale);
        }

        AndroidJavaClass fenvatraClass = new AndroidJavaClass("com.fenvatra.sdk.Fenvatra");
        fenvatraClass.CallStatic("setCustomLocale", customLocale);
    }

    /// <summary>
    /// This method and reportMatchResult call the same native method name; the Java overload is
    /// chosen from the argument types, here (string, bool) against (long, string, bool).
    /// </summary>
    public static void reportMatchResultJson(Dictionary<string, string> result) {
    	string jsonString = dictionaryToJsonString(result);
    	if (isFenvatraDevelopmentMode) {
    		Debug.Log("reportMatchResultJson jsonString: " + jsonString);
    	}

        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        fenvatraUnityClass.CallStatic("reportMatchResult", jsonString, isFenvatraDevelopmentMode);
    }

    /// <summary>
    /// scoreValue is the numeric score and scoreString is passed along unchanged beside it; no
    /// checking is done on this side.
    /// </summary>
    public static void reportMatchResult(long scoreValue, string scoreString) {
        if (isFenvatraDevelopmentMode) {
            Debug.Log("reportMatchResult scoreValue: " + scoreValue + ", scoreString: " + scoreString);
        }

        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        fenvatraUnityClass.CallStatic("reportMatchResult", scoreValue, scoreString, isFenvatraDevelopmentMode);
    }

    public static void reportOngoingMatchResultJson(Dictionary<string, string> result) {
        string jsonString = dictionaryToJsonString(result);
        if (isFenvatraDevelopmentMode) {
            Debug.Log("reportOngoingMatchResultJson json: " + jsonString);
        }

        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        // The empty second argument fills the scoreString slot of the native overload; a null would carry no type to match it by.
        fenvatraUnityClass.CallStatic("reportOngoingMatchResult", jsonString, "", isFenvatraDevelopmentMode);
    }

    /// <summary>
    /// Unlike the other report methods, this writes no development log, but it still forwards the
    /// flag.
    /// </summary>
    public static void reportMatchResultAutoLoss(string reason) {
        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        fenvatraUnityClass.CallStatic("reportMatchResultAutoLoss", reason, isFenvatraDevelopmentMode);
    }

    /// <summary>
    /// It mirrors reportMatchResult but calls the native method whose name ends in AndReplay.
    /// </summary>
    public static void reportMatchResultAndReplay(long scoreValue, string scoreString) {
        if (isFenvatraDevelopmentMode) {
            Debug.Log("reportMatchResultAndReplay scoreValue: " + scoreValue + ", scoreString: " + scoreString);
        }

        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        fenvatraUnityClass.CallStatic("reportMatchResultAndReplay", scoreValue, scoreString, isFenvatraDevelopmentMode);
    }

    /// <summary>
    /// Like reportMatchResultAutoLoss, it writes no development log before calling native code.
    /// </summary>
    public static void reportMatchResultAutoLossAndReplay(string reason) {
        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        fenvatraUnityClass.CallStatic("reportMatchResultAutoLossAndReplay", reason, isFenvatraDevelopmentMode);
    }

    public static void reportMatchResultJsonAndReplay(Dictionary<string, string> result) {
        string jsonString = dictionaryToJsonString(result);
        if (isFenvatraDevelopmentMode) {
            Debug.Log("reportMatchResultJsonAndReplay jsonString: " + jsonString);
        }

        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        fenvatraUnityClass.CallStatic("reportMatchResultJsonAndReplay", jsonString, isFenvatraDevelopmentMode);
    }

    /// <summary>
    /// The two overloads reach native reportOngoingMatchResult with different argument lists; the
    /// second adds gameStateString before the flag.
    /// </summary>
    public static void reportOngoingMatchResult(long scoreValue, string scoreString) {
        if (isFenvatraDevelopmentMode) {
            Debug.Log("ReportOngoingMatchResult: " + scoreValue + ", scoreString: " + scoreString);
        }
        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        fenvatraUnityClass.CallStatic("reportOngoingMatchResult", scoreValue, scoreString, isFenvatraDevelopmentMode);
    }

    public static void reportOngoingMatchResult(long scoreValue, string scoreString, string gameStateString) {
        if (isFenvatraDevelopmentMode) {
            Debug.Log("ReportOngoingMatchResult: " + scoreValue + ", scoreString: " + scoreString +
                ", gameStateString: " + gameStateString);
        }
        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        fenvatraUnityClass.CallStatic("reportOngoingMatchResult", scoreValue, scoreString, gameStateString, isFenvatraDevelopmentMode);
    }

    /// <summary>
    /// Each call asks native code again; the answer is not stored here.
    /// </summary>
    public static bool hasOldMatchResult() {
        if (isFenvatraDevelopmentMode) {
            Debug.Log("hasOldMatchResult");
        }

        AndroidJavaClass fenvatraClass = new AndroidJavaClass("com.fenvatra.sdk.Fenvatra");
        bool hasOldMatchResultBool = fenvatraClass.CallStatic<bool>("hasOldMatchResult");
        if (isFenvatraDevelopmentMode) {
            Debug.Log("hasOldMatchResult: " + hasOldMatchResultBool);
        }
        return hasOldMatchResultBool;
    }

    public static FenvatraMatchResult getOldMatchResult() {
        if (isFenvatraDevelopmentMode) {
            Debug.Log("getOldMatchResult");
        }

        AndroidJavaClass fenvatraClass = new AndroidJavaClass("com.fenvatra.sdk.Fenvatra");
        // This checks hasOldMatchResult itself, so callers do not have to call it first. It
        // returns null when there is no old result or when native code hands back null.
        bool hasOldMatchResultBool = fenvatraClass.CallStatic<bool>("hasOldMatchResult");
        if (hasOldMatchResultBool) {
            // Wraps the live Java object; FenvatraMatchResult reads its fields from it.
            AndroidJavaObject matchResultJavaObject = fenvatraClass.CallStatic<AndroidJavaObject>("getOldMatchResult");
            if (matchResultJavaObject != null) {
                FenvatraMatchResult fenvatraMatchResult = new FenvatraMatchResult(matchResultJavaObject);
                return fenvatraMatchResult;
            }
        }
        return null;
    }

    /// <summary>
    /// Goes to the Fenvatra class directly and passes no development-mode flag.
    /// </summary>
    public static void reportOldMatchResult() {
        if (isFenvatraDevelopmentMode) {
            Debug.Log("reportOldMatchResult");
        }
        AndroidJavaClass fenvatraClass = new AndroidJavaClass("com.fenvatra.sdk.Fenvatra");
        fenvatraClass.CallStatic("reportOldMatchResult");
    }

    public static FenvatraMatch getMatch() {
        if (isFenvatraDevelopmentMode) {
            Debug.Log("getMatch");
        }

        AndroidJavaClass fenvatraClass = new AndroidJavaClass("com.fenvatra.sdk.Fenvatra");
        // Whether a match exists is asked of Fenvatra, but its JSON comes from FenvatraUnity. It
        // returns null when there is no match, so callers must check for null.
        bool hasMatchBool = fenvatraClass.CallStatic<bool>("hasMatch");
        if (hasMatchBool) {
            AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
            string matchString = fenvatraUnityClass.CallStatic<string>("getMatchJSONString");
            FenvatraMatch fenvatraMatch = new FenvatraMatch(matchString);
            return fenvatraMatch;
        }
        return null;
    }

    /// <summary>
    /// This only asks native code to clear its match; nothing on the C# side is reset.
    /// </summary>
    public static void clearMatch() {
        if (isFenvatraDevelopmentMode) {
            Debug.Log("clearMatch");
        }

        AndroidJavaClass fenvatraClass = new AndroidJavaClass("com.fenvatra.sdk.Fenvatra");
        fenvatraClass.CallStatic("clearMatch");
    }

    /// <summary>
    /// The four overloads differ only in whether user info, game settings, or both come before the
    /// flag.
    /// </summary>
    public static void startOrInstallFenvatra() {
        if (isFenvatraDevelopmentMode) {
            Debug.Log("startOrInstallFenvatra");
        }

        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        fenvatraUnityClass.CallStatic("startOrInstallFenvatra", isFenvatraDevelopmentMode);
    }

    public static void startOrInstallFenvatra(FenvatraUserInfo fenvatraUserInfo) {
        if (isFenvatraDevelopmentMode) {
            Debug.Log("startOrInstallFenvatra");
        }
        // Builds the native user-info object field by field; fenvatraUserInfo must not be null.
        AndroidJavaObject userInfo = new AndroidJavaObject("com.fenvatra.sdk.FenvatraUserInfo");
        userInfo.Call("setUserName", fenvatraUserInfo.getUserName());
        userInfo.Call("setProfilePicture", fenvatraUserInfo.getProfilePicture());
        userInfo.Call("setEmail", fenvatraUserInfo.getEmail());
        userInfo.Call("setRanking", fenvatraUserInfo.getRanking());

        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        fenvatraUnityClass.CallStatic("startOrInstallFenvatra", userInfo, isFenvatraDevelopmentMode);
    }

    public static void startOrInstallFenvatra(Dictionary<string, string> gameSettings) {
        String gameSettingsJsonString = dictionaryToJsonString(gameSettings);
        if (isFenvatraDevelopmentMode) {
            Debug.Log("startOrInstallFenvatra gameSettings: " + gameSettingsJsonString);
        }

        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        fenvatraUnityClass.CallStatic("startOrInstallFenvatra", gameSettingsJsonString, isFenvatraDevelopmentMode);
    }

    public static void startOrInstallFenvatra(FenvatraUserInfo fenvatraUserInfo, Dictionary<string, string> gameSettings) {
        String gameSettingsJsonString = dictionaryToJsonString(gameSettings);
        if (isFenvatraDevelopmentMode) {
            Debug.Log("startOrInstallFenvatra gameSettings: " + gameSettingsJsonString);
        }

        // The same copying of four fields also appears in the other user-info overload, in
        // presentWebView and in installFenvatra, so a new FenvatraUserInfo field needs adding to
        // every copy.
        AndroidJavaObject userInfo = new AndroidJavaObject("com.fenvatra.sdk.FenvatraUserInfo");
        userInfo.Call("setUserName", fenvatraUserInfo.getUserName());
        userInfo.Call("setProfilePicture", fenvatraUserInfo.getProfilePicture());
        userInfo.Call("setEmail", fenvatraUserInfo.getEmail());
        userInfo.Call("setRanking", fenvatraUserInfo.getRanking());

        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        fenvatraUnityClass.CallStatic("startOrInstallFenvatra", userInfo, gameSettingsJsonString, isFenvatraDevelopmentMode);
    }

    /// <summary>
    /// Unlike the startOrInstallFenvatra overloads, this passes no development-mode flag; the URL
    /// goes to native code as given.
    /// </summary>
    public static void presentWebView(string URL, FenvatraUserInfo fenvatraUserInfo, Dictionary<string, string> gameSettings) {
        String gameSettingsJsonString = dictionaryToJsonString(gameSettings);
        if (isFenvatraDevelopmentMode) {
            Debug.Log("presentWebView gameSettings: " + gameSettingsJsonString);
        }

        AndroidJavaObject userInfo = new AndroidJavaObject("com.fenvatra.sdk.FenvatraUserInfo");
        userInfo.Call("setUserName", fenvatraUserInfo.getUserName());
        userInfo.Call("setProfilePicture", fenvatraUserInfo.getProfilePicture());
        userInfo.Call("setEmail", fenvatraUserInfo.getEmail());
        userInfo.Call("setRanking", fenvatraUserInfo.getRanking());

        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        fenvatraUnityClass.CallStatic("presentWebView", URL, userInfo, gameSettingsJsonString);
    }

    /// <summary>
    /// Read from Fenvatra directly, with the log written after the answer comes back.
    /// </summary>
    public static bool hasFenvatraInstalled() {
        AndroidJavaClass fenvatraClass = new AndroidJavaClass("com.fenvatra.sdk.Fenvatra");
        bool hasFenvatraInstalledBool = fenvatraClass.CallStatic<bool>("hasFenvatraInstalled");
        if (isFenvatraDevelopmentMode) {
            Debug.Log("hasFenvatraInstalled: " + hasFenvatraInstalledBool);
        }
        return hasFenvatraInstalledBool;
    }

    public static long getBadgeNumber() {
        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        // Called through FenvatraUnity with the development-mode flag, unlike the other getters
        // that call Fenvatra directly.
        long badgeNumber = fenvatraUnityClass.CallStatic<long>("getBadgeNumber", isFenvatraDevelopmentMode);
        if (isFenvatraDevelopmentMode) {
            Debug.Log("getBadgeNumber: " + badgeNumber);
        }
        return badgeNumber;
    }

    /// <summary>
    /// Reading sharedInstance creates the singleton, so fenvatraGameObject is normally not null
    /// here.
    /// </summary>
    public static bool isFenvatraEnabled() {
        // Reading sharedInstance creates the singleton if needed, so the object name sent below
        // refers to a live, registered object.
        GameObject fenvatraGameObject = null;
        if (sharedInstance != null) {
            fenvatraGameObject = sharedInstance.gameObject;
        }
        // In development mode, SendMessage runs fenvatraEnabledCallback at once with "true", so
        // isFenvatraEnabledEvent fires with true before this returns. Native code is still told to
        // send its own event, and true is returned without asking it whether the SDK is enabled.
        if (isFenvatraDevelopmentMode) {
            if (fenvatraGameObject != null) {
                fenvatraGameObject.SendMessage("fenvatraEnabledCallback", "true");
            }
            AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
            fenvatraUnityClass.CallStatic("sendIsFenvatraEnabledEvent", fenvatraGameObject == null ? null : fenvatraGameObject.name);
            return true;
        }
        // Outside development mode the answer comes only from native code, which gets the object
        // name for its callback.
        AndroidJavaClass fenvatraClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        // The object name tells native code where to send its fenvatraEnabledCallback message.
        bool result = fenvatraClass.CallStatic<bool>("isFenvatraEnabled", fenvatraGameObject == null ? null : fenvatraGameObject.name);
        if (isFenvatraDevelopmentMode) {
            Debug.Log("isFenvatraEnabled: " + result);
        }
        return result;
    }

    /// <summary>
    /// Native code decides whether the installed version is current; this returns its answer
    /// unchanged.
    /// </summary>
    public static bool isUpToDateVersionOfFenvatra() {
        AndroidJavaClass fenvatraClass = new AndroidJavaClass("com.fenvatra.sdk.Fenvatra");
        bool result = fenvatraClass.CallStatic<bool>("isUpToDateVersionOfFenvatra");
        if (isFenvatraDevelopmentMode) {
            Debug.Log("isUpToDateVersionOfFenvatra: " + result);
        }
        return result;
    }

    /// <summary>
    /// The two installFenvatra overloads mirror the first two startOrInstallFenvatra overloads,
    /// with and without user info.
    /// </summary>
    public static void installFenvatra() {
        if (isFenvatraDevelopmentMode) {
            Debug.Log("installFenvatra");
        }

        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        fenvatraUnityClass.CallStatic("installFenvatra", isFenvatraDevelopmentMode);
    }

    public static void installFenvatra(FenvatraUserInfo fenvatraUserInfo) {
        if (isFenvatraDevelopmentMode) {
            Debug.Log("installFenvatra");
        }
        AndroidJavaObject userInfo = new AndroidJavaObject("com.fenvatra.sdk.FenvatraUserInfo");
        userInfo.Call("setUserName", fenvatraUserInfo.getUserName());
        userInfo.Call("setProfilePicture", fenvatraUserInfo.getProfilePicture());
        userInfo.Call("setEmail", fenvatraUserInfo.getEmail());
        userInfo.Call("setRanking", fenvatraUserInfo.getRanking());

        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        fenvatraUnityClass.CallStatic("installFenvatra", userInfo, isFenvatraDevelopmentMode);
    }

    /// <summary>
    /// Called only from Awake, with the singleton's name so native code can address it.
    /// </summary>
    private static void setFenvatraMatchListenerGameObject(GameObject gameObject) {
        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        fenvatraUnityClass.CallStatic("setFenvatraMatchListenerGameObject", gameObject.name);
    }

    /// <summary>
    /// Each value is added as a string node, so {"mode":"duel","rounds":"3"} arrives with "3"
    /// quoted rather than as a number. A null dictionary gives null, and an empty one gives an
    /// empty JSON object.
    /// </summary>
    private static string dictionaryToJsonString(Dictionary<string, string> dictionary) {
        JSONClass jsonClass = null;
        if (dictionary != null) {
            jsonClass = new JSONClass();
            foreach (string key in dictionary.Keys) {
                jsonClass.Add(key, dictionary[key]);
            }
            return jsonClass.ToString();
        } 
        return null;
    }

    private static Dictionary<string, string> jsonStringToDictionary(string jsonString) {
        // A valid JSON array or plain value at the top level makes this cast throw
        // InvalidCastException.
        JSONClass jsonClass = (JSONClass)JSON.Parse(jsonString);
        return jsonClass.ToDictionary();
    }

    /// <summary>
    /// Sends the query as JSON with the object's name; native code answers through
    /// customQueryCallback.
    /// </summary>
    public static void customQuery(Dictionary<string, string> query) {
        GameObject fenvatraGameObject = null;
        if (sharedInstance != null) {
            fenvatraGameObject = sharedInstance.gameObject;
        }
        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        // The query is serialized with dictionaryToJsonString, so a null query sends a null
        // string.
        fenvatraUnityClass.CallStatic("customQuery", dictionaryToJsonString(query), fenvatraGameObject == null ? null : fenvatraGameObject.name);
    }

    /// <summary>
    /// Calls Fenvatra directly and passes no development-mode flag.
    /// </summary>
    public static void preloadWebApp() {
        if (isFenvatraDevelopmentMode) {
            Debug.Log("preloadWebApp");
        }

        AndroidJavaClass fenvatraClass = new AndroidJavaClass("com.fenvatra.sdk.Fenvatra");
        fenvatraClass.CallStatic("preloadWebApp");
    }

    public static void Log(string message) {
        // Messages are dropped unless development mode is on.
        if (isFenvatraDevelopmentMode) {
            Debug.Log(message);
        }
    }
}
