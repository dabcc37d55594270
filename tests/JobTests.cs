using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each job of ../shared/JOBS.md, in its order.
/// </summary>
public class JobTests : BridgeTest {

    /// <summary>
    /// Create is expected to do two things: leave a GameObject named NAME with a Fenvatra
    /// component, and pass that same name to native setFenvatraMatchListenerGameObject. That name
    /// is the one send() uses to find the object.
    /// </summary>
    [Fact]
    public void startCreatesTheNamedObjectAndHandsItsNameToNative() {
        Fenvatra.Create();
        Assert.NotNull(GameObject.Find(NAME).GetComponent<Fenvatra>());
        Assert.Equal(new object[] { NAME }, call("setFenvatraMatchListenerGameObject").args);
    }

    /// <summary>
    /// Covers both paths of isFenvatraEnabled. With development mode off, the answer comes from the
    /// native static answer, the call carries NAME, and the separate fenvatraEnabledCallback
    /// message raises isFenvatraEnabledEvent. With it on, true and the event are expected with no
    /// native isFenvatraEnabled call.
    /// </summary>
    [Fact]
    public void enabledCheckAndDevelopmentMode() {
        bool? enabled = null;
        Fenvatra.isFenvatraEnabledEvent += value => enabled = value;
        AndroidJavaObject.setStaticAnswer(FENVATRA_UNITY, "isFenvatraEnabled", true);
        Assert.True(Fenvatra.isFenvatraEnabled());
        Assert.Equal(new object[] { NAME }, call("isFenvatraEnabled").args);
        send("fenvatraEnabledCallback", "true");
        Assert.True(enabled);

        Fenvatra.setIsFenvatraDevelopmentMode(true);
        // reset clears the recorded calls and the static answer set above, so the true results
        // that follow cannot come from that answer; development mode stays on because reset does
        // not touch it.
        AndroidJavaObject.reset();
        // Cleared so that the event has to fire again during the next call rather than keep the
        // value from the callback above.
        enabled = null;
        Assert.True(Fenvatra.isFenvatraEnabled());
        Assert.True(enabled);
        Assert.Null(call("isFenvatraEnabled"));
        Assert.Equal(new object[] { NAME }, call("sendIsFenvatraEnabledEvent").args);
        Assert.True(Fenvatra.getIsFenvatraDevelopmentMode());
        // consoleOf swaps Console.Out only while the action runs, so the assertion sees exactly
        // what Log printed.
        Assert.Contains("a game's note", consoleOf(() => Fenvatra.Log("a game's note")));
    }

    [Fact]
    public void statusAndVersions() {
        AndroidJavaObject.setStaticAnswer(FENVATRA, "getFenvatraSDKVersion", "2.1.0");
        AndroidJavaObject.setStaticAnswer(FENVATRA, "isFenvatraGame", true);
        AndroidJavaObject.setStaticAnswer(FENVATRA, "hasFenvatraInstalled", true);
        AndroidJavaObject.setStaticAnswer(FENVATRA, "isUpToDateVersionOfFenvatra", true);
        Assert.Equal("1.3.84", Fenvatra.getFenvatraUnitySDKVersion());
        Assert.Equal("2.1.0", Fenvatra.getFenvatraSDKVersion());
        Assert.True(Fenvatra.isFenvatraGame());
        Assert.True(Fenvatra.hasFenvatraInstalled());
        Assert.True(Fenvatra.isUpToDateVersionOfFenvatra());
    }

    /// <summary>
    /// Every overload that takes user info is expected to hand native code a Java object filled by
    /// four setter calls, and game settings as compact JSON text; the overloads without settings
    /// end in false while development mode is off.
    /// </summary>
    [Fact]
    public void launchAndInstall() {
        FenvatraUserInfo user = new FenvatraUserInfo("Ann", "pic.png", "ann@example.com", "7");
        // Assert.Equal compares lists position by position, so the setters are expected in exactly
        // this order.
        List<string> userCalls = new List<string> { "setUserName(Ann)", "setProfilePicture(pic.png)", "setEmail(ann@example.com)", "setRanking(7)" };
        Dictionary<string, string> gameSettings = settings("level", "3");

        Fenvatra.startOrInstallFenvatra();
        Assert.Equal(new object[] { false }, call("startOrInstallFenvatra").args);
        Fenvatra.startOrInstallFenvatra(user);
        // args[0] is the Java user object itself, and callsOn picks out the recorded calls made on
        // that same reference.
        Assert.Equal(userCalls, callsOn(call("startOrInstallFenvatra").args[0]));
        Fenvatra.startOrInstallFenvatra(gameSettings);
        Assert.Equal(new object[] { "{\"level\":\"3\"}", false }, call("startOrInstallFenvatra").args);
        Fenvatra.startOrInstallFenvatra(user, gameSettings);
        AndroidJavaCall launch = call("startOrInstallFenvatra");
        Assert.Equal(userCalls, callsOn(launch.args[0]));
        Assert.Equal("{\"level\":\"3\"}", launch.args[1]);

        Fenvatra.installFenvatra();
        Assert.Equal(new object[] { false }, call("installFenvatra").args);
        Fenvatra.installFenvatra(user);
        Assert.Equal(userCalls, callsOn(call("installFenvatra").args[0]));

        Fenvatra.presentWebView("https://web.example", user, gameSettings);
        AndroidJavaCall present = call("presentWebView");
        Assert.Equal("https://web.example", present.args[0]);
        Assert.Equal(userCalls, callsOn(present.args[1]));
        Assert.Equal("{\"level\":\"3\"}", present.args[2]);

        Fenvatra.preloadWebApp();
        // Only the target class is checked here, since preloadWebApp takes no arguments.
        Assert.Equal(FENVATRA, call("preloadWebApp").className);
    }

    /// <summary>
    /// createChallenge without settings is expected on the Fenvatra class, and with settings on
    /// FenvatraUnity carrying the dictionary as JSON. Because call() returns the last
    /// createChallenge, each check directly follows its own call.
    /// </summary>
    [Fact]
    public void challengeCampaignAndLocale() {
        Fenvatra.createChallenge();
        Assert.Equal(FENVATRA, call("createChallenge").className);
        Fenvatra.createChallenge(settings("stake", "5"));
        Assert.Equal(FENVATRA_UNITY, call("createChallenge").className);
        Assert.Equal(new object[] { "{\"stake\":\"5\"}" }, call("createChallenge").args);
        Fenvatra.setCampaign("spring");
        Assert.Equal(new object[] { "spring" }, call("setCampaign").args);
        Fenvatra.setCustomLocale("sv_SE");
        Assert.Equal(new object[] { "sv_SE" }, call("setCustomLocale").args);
    }

    /// <summary>
    /// One match-start message is expected to raise openMatchEvent and also
    /// reportAndReplayResultEvent with the same match object.
    /// </summary>
    [Fact]
    public void matchStartReachesBothEvents() {
        FenvatraReportAndReplayResult result = null;
        Fenvatra.reportAndReplayResultEvent += r => result = r;
        // Numeric fields arrive as strings ("41", "9") and are expected back as numbers. The
        // base64url picture is expected decoded to "hi", and replayable is expected true with one
        // replay afforded.
        FenvatraMatch match = startMatch("{\"matchId\":\"41\",\"participants\":[{\"participantId\":\"9\",\"participantProfilePicture\":\"aGk,\"}]," +
            "\"gameSettings\":{\"level\":\"3\"},\"replaySettings\":{\"numReplaysAfforded\":\"1\",\"currency\":\"EUR\"}}");
        Assert.Equal(41, match.getMatchId());
        Assert.Equal(9, match.getParticipants()[0].getId());
        Assert.Equal("hi", match.getParticipants()[0].getProfilePicture());
        Assert.Equal("3", match.getGameSettings()["level"]);
        Assert.Equal("EUR", match.getReplaySettings().getCurrency());
        Assert.True(match.getReplayable());
        // Assert.Same checks reference identity, not equal content.
        Assert.Same(match, result.match);
    }

    /// <summary>
    /// getMatch is expected to be null while hasMatch has no answer, which defaults to false. Once
    /// hasMatch answers true, getMatch is expected to parse the text returned by
    /// getMatchJSONString.
    /// </summary>
    [Fact]
    public void currentMatch() {
        Assert.Null(Fenvatra.getMatch());
        AndroidJavaObject.setStaticAnswer(FENVATRA, "hasMatch", true);
        AndroidJavaObject.setStaticAnswer(FENVATRA_UNITY, "getMatchJSONString", "{\"matchId\":\"42\"}");
        Assert.Equal(42, Fenvatra.getMatch().getMatchId());
        Fenvatra.clearMatch();
        Assert.Equal(FENVATRA, call("clearMatch").className);

        AndroidJavaObject nativeMatch = new AndroidJavaObject("com.fenvatra.sdk.FenvatraMatch");
        nativeMatch.setAnswer("getMatchId", 43L);
        nativeMatch.setAnswer("getScoreString", "1200");
        nativeMatch.setAnswer("getParticipantsJSONString", "[{\"participantName\":\"Bo\"}]");
        nativeMatch.setAnswer("getGameSettingsJSONString", "{\"level\":\"4\"}");
        FenvatraMatch match = new FenvatraMatch(nativeMatch);
        Assert.Equal(43, match.getMatchId());
        Assert.Equal("1200", match.getScoreString());
        Assert.Equal("Bo", match.getParticipants()[0].getName());
        Assert.Equal("4", match.getGameSettings()["level"]);
    }

    /// <summary>
    /// Integer scores are expected to reach native code as long values. The last argument of each
    /// report follows development mode: false here, then true after it is switched on.
    /// </summary>
    [Fact]
    public void reportResult() {
        Fenvatra.reportMatchResult(12, "twelve");
        Assert.Equal(new object[] { 12L, "twelve", false }, call("reportMatchResult").args);
        Fenvatra.reportMatchResultJson(settings("score", "12"));
        Assert.Equal(new object[] { "{\"score\":\"12\"}", false }, call("reportMatchResult").args);
        Fenvatra.reportOngoingMatchResult(5, "five");
        Assert.Equal(new object[] { 5L, "five", false }, call("reportOngoingMatchResult").args);
        Fenvatra.reportOngoingMatchResult(6, "six", "state");
        Assert.Equal(new object[] { 6L, "six", "state", false }, call("reportOngoingMatchResult").args);
        Fenvatra.reportMatchResultAutoLoss("quit");
        Assert.Equal(new object[] { "quit", false }, call("reportMatchResultAutoLoss").args);

        Fenvatra.setIsFenvatraDevelopmentMode(true);
        // In development mode the JSON report is expected to print its JSON to the console and
        // pass an empty score string.
        string log = consoleOf(() => Fenvatra.reportOngoingMatchResultJson(settings("score", "7")));
        Assert.Contains("{\"score\":\"7\"}", log);
        Assert.Equal(new object[] { "{\"score\":\"7\"}", "", true }, call("reportOngoingMatchResult").args);
    }

    /// <summary>
    /// The replay answer carries the next match as JSON text inside a string field, which has to be
    /// parsed a second time. An error message instead gives a result with no match and both error
    /// texts.
    /// </summary>
    [Fact]
    public void reportAndReplay() {
        Fenvatra.reportMatchResultAndReplay(12, "twelve");
        Assert.Equal(new object[] { 12L, "twelve", false }, call("reportMatchResultAndReplay").args);
        Fenvatra.reportMatchResultAutoLossAndReplay("quit");
        Assert.Equal(new object[] { "quit", false }, call("reportMatchResultAutoLossAndReplay").args);
        Fenvatra.reportMatchResultJsonAndReplay(settings("score", "12"));
        Assert.Equal(new object[] { "{\"score\":\"12\"}", false }, call("reportMatchResultJsonAndReplay").args);

        List<FenvatraReportAndReplayResult> results = new List<FenvatraReportAndReplayResult>();
        // A single list collects both results, so results[0] and results[1] follow the order of
        // the two sends.
        Fenvatra.reportAndReplayResultEvent += results.Add;
        Fenvatra.Create();
        send("fenvatraReportAndReplayCallback", "{\"match\":\"{\\\"matchId\\\":\\\"44\\\"}\"}");
        send("fenvatraErrorMessageCallback", "{\"errorMessage\":\"no funds\",\"localizedErrorMessage\":\"inga pengar\"}");
        // The event is static, so the handler is removed before it could outlive this test.
        Fenvatra.reportAndReplayResultEvent -= results.Add;
        Assert.Equal(44, results[0].match.getMatchId());
        Assert.Contains("MatchId: 44", results[0].ToString());
        Assert.Null(results[1].match);
        Assert.Equal("inga pengar", results[1].localizedErrorMessage);
        Assert.Contains("errorMessage: no funds", results[1].ToString());
    }

    /// <summary>
    /// With no answers, hasOldMatchResult is false and getOldMatchResult is null. With answers, the
    /// native result is read through its own getters, and getScoreString, which has no answer,
    /// comes back null.
    /// </summary>
    [Fact]
    public void oldMatchResult() {
        Assert.False(Fenvatra.hasOldMatchResult());
        Assert.Null(Fenvatra.getOldMatchResult());

        AndroidJavaObject nativeResult = new AndroidJavaObject("com.fenvatra.sdk.FenvatraMatchResult");
        nativeResult.setAnswer("getMatchId", 45L);
        nativeResult.setAnswer("getScoreValue", 300L);
        nativeResult.setAnswer("getGameStateString", "level 2");
        AndroidJavaObject.setStaticAnswer(FENVATRA, "hasOldMatchResult", true);
        AndroidJavaObject.setStaticAnswer(FENVATRA, "getOldMatchResult", nativeResult);
        Assert.True(Fenvatra.hasOldMatchResult());
        FenvatraMatchResult result = Fenvatra.getOldMatchResult();
        Assert.Equal(45, result.getMatchId());
        Assert.Equal(300, result.getScoreValue());
        Assert.Null(result.getScoreString());
        Assert.Contains("gameStateString: level 2", result.ToString());

        Fenvatra.reportOldMatchResult();
        Assert.Equal(FENVATRA, call("reportOldMatchResult").className);
    }

    /// <summary>
    /// The badge count is read as a long static answer. The callback carries the count as text, so
    /// "3" is expected to reach updateBadgeNumberEvent as 3.
    /// </summary>
    [Fact]
    public void badgeNumber() {
        AndroidJavaObject.setStaticAnswer(FENVATRA_UNITY, "getBadgeNumber", 5L);
        Assert.Equal(5, Fenvatra.getBadgeNumber());
        long badge = 0;
        Fenvatra.updateBadgeNumberEvent += value => badge = value;
        Fenvatra.Create();
        send("updateBadgeNumberCallback", "3");
        Assert.Equal(3, badge);
    }

    /// <summary>
    /// The query goes out as JSON together with the bridge's object name. The reply text is
    /// expected back as a dictionary of strings.
    /// </summary>
    [Fact]
    public void customQuery() {
        Fenvatra.customQuery(settings("top", "10"));
        Assert.Equal(new object[] { "{\"top\":\"10\"}", NAME }, call("customQuery").args);
        Dictionary<string, string> answer = null;
        Fenvatra.customQueryEvent += value => answer = value;
        send("customQueryCallback", "{\"rank\":\"2\"}");
        Assert.Equal("2", answer["rank"]);
    }

    [Fact]
    public void webAppNotices() {
        bool exited = false;
        string stuff = null;
        Fenvatra.exitWebAppEvent += () => exited = true;
        Fenvatra.doStuffEvent += what => stuff = what;
        Fenvatra.Create();
        // The exit notice carries no value, so null is sent and its event takes no argument;
        // doStuffCallback passes its text through unchanged.
        send("exitWebAppCallback", null);
        send("doStuffCallback", "shake");
        Assert.True(exited);
        Assert.Equal("shake", stuff);
    }

    /// <summary>
    /// The install constant is expected to reach native code as "install", followed by the
    /// development mode flag.
    /// </summary>
    [Fact]
    public void analyticsEventCarriesDevelopmentMode() {
        Fenvatra.setIsFenvatraDevelopmentMode(true);
        FenvatraEventLogger.sendEvent(FenvatraEventLogger.FENVATRA_EVENT_INSTALL);
        Assert.Equal(new object[] { "install", true }, call("sendEvent").args);
    }
}
