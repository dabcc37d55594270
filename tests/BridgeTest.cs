using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The bridge and the Unity stand-in keep static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new host would: no bridge object, no recorded calls or native answers, and
/// development mode off.
/// </summary>
public abstract class BridgeTest {
    protected const string NAME = "Fenvatra-AB0D23BE-95FE-4AD8-ABB5-4D626C9F69A4";
    protected const string FENVATRA = "com.fenvatra.sdk.Fenvatra";
    protected const string FENVATRA_UNITY = "com.fenvatra.sdk.FenvatraUnity";

    protected BridgeTest() {
        GameObject bridge = GameObject.Find(NAME);
        if (bridge != null) {
            UnityEngine.Object.Destroy(bridge);
        }
        AndroidJavaObject.reset();
        Fenvatra.setIsFenvatraDevelopmentMode(false);
    }

    protected static void send(string methodName, object value) {
        GameObject.Find(NAME).SendMessage(methodName, value);
    }

    /// <summary>
    /// The last recorded call of that method.
    /// </summary>
    protected static AndroidJavaCall call(string methodName) {
        return AndroidJavaObject.getCalls().FindLast(c => c.methodName == methodName);
    }

    /// <summary>
    /// The calls made on one Java object, as "method(args)".
    /// </summary>
    protected static List<string> callsOn(object javaObject) {
        return AndroidJavaObject.getCalls().FindAll(c => c.javaObject == javaObject).ConvertAll(c => c.methodName + "(" + string.Join(",", c.args) + ")");
    }

    protected static string consoleOf(Action action) {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try {
            action();
        } finally {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected static FenvatraMatch startMatch(string matchJson) {
        FenvatraMatch opened = null;
        Action<FenvatraMatch> handler = m => opened = m;
        Fenvatra.openMatchEvent += handler;
        Fenvatra.Create();
        send("fenvatraMatchStartCallback", matchJson);
        Fenvatra.openMatchEvent -= handler;
        return opened;
    }

    protected static Dictionary<string, string> settings(string key, string value) {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary[key] = value;
        return dictionary;
    }
}
