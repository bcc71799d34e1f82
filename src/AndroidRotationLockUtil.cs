using UnityEngine;

/// <summary>
/// Reads the device's system auto-rotate setting.
/// </summary>
public class AndroidRotationLockUtil
{
	/// <summary>
	/// True when Settings.System "accelerometer_rotation" is 1.
	/// </summary>
	public static bool AllowAutorotation ()
	{
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity"))
		using (AndroidJavaObject resolver = activity.Call<AndroidJavaObject> ("getContentResolver"))
		using (AndroidJavaClass settings = new AndroidJavaClass ("android.provider.Settings$System")) {
			return settings.CallStatic<int> ("getInt", resolver, "accelerometer_rotation", 0) == 1;
		}
	}
}
