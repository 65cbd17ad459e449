/*
 * Wraps a Java singleton reached through Unity's JNI helpers and forwards listener start and stop,
 * an OBB-just-installed flag, the main OBB file path and a rating prompt. The static constructor
 * creates the Java instance once, on first use of the class, and only on Android. Every public
 * call first checks RunningOnAndroid and returns early, or returns 0 or null, anywhere else.
 */
using UnityEngine;

public class GooglePlayDownloader
{
	public static int TheLoop=0;
	
	private static AndroidJavaClass detectAndroidJNI = null;
	private static AndroidJavaClass ExZeus2JavaClass = null;
	private static AndroidJavaObject ExZeus2JavaObject = null;
	
	static GooglePlayDownloader()
	{
		if (!RunningOnAndroid())
			return;
		
		// start ExZeus2
		StartExZeus2JavaClass();
	}
	
	/// <summary>
	/// Caches the android.os.Build class wrapper and treats a non-zero raw JNI class pointer as the
	/// sign of running on Android.
	/// </summary>
	public static bool RunningOnAndroid()
	{
		if( detectAndroidJNI == null )
			detectAndroidJNI = new AndroidJavaClass("android.os.Build");
		return detectAndroidJNI.GetRawClass() != System.IntPtr.Zero;
	}
	
	private static void StartExZeus2JavaClass()
	{
		// Hands the Unity player's current activity to the Java CreateInstance call, then keeps
		// the object from GetInstance for all later instance calls.
		AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject playerActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
		
		ExZeus2JavaClass = new AndroidJavaClass("com.zallevo.exzeus2.ExZeus2");
		ExZeus2JavaClass.CallStatic("CreateInstance",playerActivity);
		ExZeus2JavaObject = ExZeus2JavaClass.CallStatic<AndroidJavaObject>("GetInstance");
	}
	
	public static void StartListening()
	{
		if (!RunningOnAndroid())
			return;
		
		ExZeus2JavaObject.Call("StartListening");
	}
	
	public static void StopListening()
	{
		if (!RunningOnAndroid())
			return;
		
		ExZeus2JavaObject.Call("StopListening");
	}
	
	public static void ResetObbWasJustInstalled()
	{
		if (!RunningOnAndroid())
			return;
		
		ExZeus2JavaObject.Call("ResetObbWasJustInstalled");
	}
	
	public static int GetObbWasJustInstalled()
	{
		if (!RunningOnAndroid())
			return 0;	
		
		// The int is passed through unchanged; PongScript treats 1 as just installed.
		return ExZeus2JavaObject.Call<int>("GetObbWasJustInstalled");
	}
	
	public static string GetMainOBBPath()
	{
		if (!RunningOnAndroid())
			return null;
		
		return ExZeus2JavaObject.Call<string>("GetMainObbFileLocation");
	}
	
	public static void RateUs()
	{
		if (!RunningOnAndroid())
			return;
		
		ExZeus2JavaObject.Call("RateUs");
	}
}
