/*
 * Wraps Android calls made through Unity's Java bridge: launching and listing installed apps,
 * checking the active network, testing the screen size class and encrypting the device identifier.
 * Each method reaches the current activity through UnityPlayer. The Context and Configuration Java
 * classes are created on first use and kept in fields. The resources configuration is fetched once
 * for isTablet and then reused, and mNetworkInfo is replaced on every network query.
 */
using UnityEngine;
using System.Collections.Generic;

namespace OnePF {

public class AndroidConfig {

	private AndroidJavaObject mConfig = null;
	private AndroidJavaObject mNetworkInfo = null;
	private AndroidJavaClass configClass = null;
	private AndroidJavaClass contextClass = null;
 
	public AndroidConfig() {
		
	}

	public void LaunchApp(string packageName) {
		
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject ca = up.GetStatic<AndroidJavaObject> ("currentActivity");
		AndroidJavaObject packageManager = ca.Call<AndroidJavaObject> ("getPackageManager");
		// The package manager gives no launch intent for a package that is not installed, and
		// then nothing is started.
		AndroidJavaObject launchIntent = packageManager.Call<AndroidJavaObject> ("getLaunchIntentForPackage", packageName);
		if (launchIntent != null)
			ca.Call("startActivity", launchIntent);
	}

	/// <summary>
	/// Returns the package name of every installed application, in the order the package manager
	/// lists them; flag 0 asks for no extra metadata.
	/// </summary>
	public List<string> ListAppsOnDeviceFromList() {
		List<string> packages = new List<string> ();
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
			// The Java List is converted with toArray so the bridge can return it as an
			// AndroidJavaObject array.
			AndroidJavaObject[] packageInfo = packageManager.Call<AndroidJavaObject> ("getInstalledApplications", 0).Call<AndroidJavaObject[]> ("toArray");
			foreach (AndroidJavaObject appInfo in packageInfo) {
				packages.Add (appInfo.Get<string> ("packageName"));
			}
		return packages;
	}
  
	public string getNetworkTypeName() {
		if (contextClass == null) {
			contextClass = new AndroidJavaClass ("android.content.Context");
		}
		
		// The network info is fetched on each call, so it tells the current connection.
		using (AndroidJavaObject ca = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity")) {
			AndroidJavaObject serviceManager = ca.Call<AndroidJavaObject> ("getSystemService", contextClass.GetStatic<string>("CONNECTIVITY_SERVICE"));	
			mNetworkInfo = serviceManager.Call<AndroidJavaObject>("getActiveNetworkInfo");
		}
		// When there is no active network, there is no type name.
		return mNetworkInfo != null ? mNetworkInfo.Call<string> ("getTypeName") : string.Empty;
	}

	public bool isConnected() {
		if (contextClass == null) {
			contextClass = new AndroidJavaClass ("android.content.Context");
		}
		
		using (AndroidJavaObject ca = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity")) {
			AndroidJavaObject serviceManager = ca.Call<AndroidJavaObject> ("getSystemService", contextClass.GetStatic<string>("CONNECTIVITY_SERVICE"));	
			mNetworkInfo = serviceManager.Call<AndroidJavaObject>("getActiveNetworkInfo");
		}
		// Returns false when there is no active network, and also when the active one reports that
		// it is not connected.
		return (mNetworkInfo != null && mNetworkInfo.Call<bool> ("isConnected"));
	}

	

	public bool isTablet() {

		if (configClass == null) {
			configClass = new AndroidJavaClass ("android.content.res.Configuration");
		}

		// The configuration object is fetched on the first call only and reused by later calls.
		if (mConfig == null) {
			using (AndroidJavaObject ca = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity")) {
				mConfig = ca.Call<AndroidJavaObject> ("getResources").Call<AndroidJavaObject> ("getConfiguration");					
			}
		}
		// Keeps only the size bits of screenLayout and compares them with the large size constant,
		// so large and extra-large screens both count as tablets.
		return (mConfig.Get<int> ("screenLayout") & configClass.GetStatic<int> ("SCREENLAYOUT_SIZE_MASK")) >= configClass.GetStatic<int> ("SCREENLAYOUT_SIZE_LARGE");
  }

	/// <summary>
	/// Encrypts SystemInfo.deviceUniqueIdentifier with the given password, so the result depends on
	/// both.
	/// </summary>
	public string getEncryptedUserId(string password){
		string userId =  SystemInfo.deviceUniqueIdentifier;

		return StringCipher.Encrypt (userId,password );
	}

}
}
