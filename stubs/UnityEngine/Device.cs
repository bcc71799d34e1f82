// Stands in for the device side of UnityEngine: Screen (size, autorotation flags, sleep timeout), SleepTimeout,
// Input (a mouse position and key presses that the host sets) and SystemInfo.deviceUniqueIdentifier. A Host.Reset puts them back
// to their start values.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Screen
	{
		static Screen() { Host.OnReset += Restore; }

		/// <summary>Pixel size of the screen; the host may set it (a portrait phone to start with).</summary>
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;

		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;

		/// <summary>Seconds of no input before the screen dims, or a SleepTimeout constant.</summary>
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		static void Restore()
		{
			width = 720;
			height = 1280;
			autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Input
	{
		static Input() { Host.OnReset += () => { mousePosition = Vector3.zero; s_keyFrame = -1; }; }

		static KeyCode s_key;
		static int s_keyFrame = -1;

		/// <summary>Pointer position in screen pixels; the host (or a test) moves it.</summary>
		public static Vector3 mousePosition { get; set; }

		/// <summary>True during the one frame after Host.PressKey pressed the key.</summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return key == s_key && Time.frameCount == s_keyFrame;
		}

		internal static void Press(KeyCode key)
		{
			s_key = key;
			s_keyFrame = Time.frameCount + 1;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
	}

	public static class SystemInfo
	{
		static string s_id;

		/// <summary>A stable id of this machine: SHA-1 of the machine name, 40 lower-case hex digits.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_id == null)
				{
					byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName ?? string.Empty));
					s_id = Convert.ToHexString(hash).ToLowerInvariant();
				}
				return s_id;
			}
		}
	}
}
