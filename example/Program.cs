using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Does the host's part in one short flow: sets what the native side answers, creates the bridge,
/// calls it as a game would, delivers native messages to the bridge's object by its name, and prints
/// the events received and the calls that reached native code.
/// </summary>
public class Program {
    private const string FENVATRA_OBJECT_NAME = "Fenvatra-AB0D23BE-95FE-4AD8-ABB5-4D626C9F69A4";

    public static void Main() {
        AndroidJavaObject.setStaticAnswer("com.fenvatra.sdk.FenvatraUnity", "isFenvatraEnabled", true);
        AndroidJavaObject.setStaticAnswer("com.fenvatra.sdk.Fenvatra", "getFenvatraSDKVersion", "2.0.0");

        Fenvatra.Create();
        Fenvatra.openMatchEvent += match => Console.WriteLine("openMatchEvent: match " + match.getMatchId() +
            ", replayable " + match.getReplayable() + ", picture of " + match.getParticipants()[0].getName() + ": " +
            match.getParticipants()[0].getProfilePicture() + ", level " + match.getGameSettings()["level"]);
        Fenvatra.reportAndReplayResultEvent += result => Console.WriteLine("reportAndReplayResultEvent:\n" + result);

        Console.WriteLine("isFenvatraEnabled: " + Fenvatra.isFenvatraEnabled());
        Console.WriteLine("SDK versions: " + Fenvatra.getFenvatraUnitySDKVersion() + " / " + Fenvatra.getFenvatraSDKVersion());

        Dictionary<string, string> gameSettings = new Dictionary<string, string>();
        gameSettings["level"] = "3";
        Fenvatra.startOrInstallFenvatra(new FenvatraUserInfo("Ann", "https://example.com/ann.png", "ann@example.com", "12"), gameSettings);

        // The native side starts a match: the participant's picture arrives base64url-encoded.
        GameObject fenvatraGameObject = GameObject.Find(FENVATRA_OBJECT_NAME);
        fenvatraGameObject.SendMessage("fenvatraMatchStartCallback",
            "{\"matchId\":\"41\",\"gameId\":\"7\",\"participants\":[{\"participantName\":\"Ann\",\"participantProfilePicture\":\"YW5uLnBuZw,,\"}]," +
            "\"gameSettings\":{\"level\":\"3\"},\"replaySettings\":{\"numReplaysAfforded\":\"1\"}}");

        Fenvatra.reportMatchResultAndReplay(1200, "1200 points");
        // The native side answers with the next match, as JSON text inside a string.
        fenvatraGameObject.SendMessage("fenvatraReportAndReplayCallback", "{\"match\":\"{\\\"matchId\\\":\\\"42\\\"}\"}");

        Console.WriteLine("Calls that reached native code:");
        foreach (AndroidJavaCall call in AndroidJavaObject.getCalls()) {
            Console.WriteLine("  " + call);
        }
    }
}
