/*
 * Sends named events to the native FenvatraUnity class, with constants for two event names.
 */
using UnityEngine;
using SimpleJSON;

public class FenvatraEventLogger {

    public static string FENVATRA_EVENT_INSTALL = "install";
    public static string FENVATRA_EVENT_INSTALL_MIDDLE_PAGE = "install_middle_page";

    public static void sendEvent(string eventName) {
        AndroidJavaClass fenvatraUnityClass = new AndroidJavaClass("com.fenvatra.sdk.FenvatraUnity");
        // Passes the development-mode flag currently read from Fenvatra.
        fenvatraUnityClass.CallStatic("sendEvent", eventName, Fenvatra.getIsFenvatraDevelopmentMode());
    }
}
