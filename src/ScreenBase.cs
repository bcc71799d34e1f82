using UnityEngine;

public class ScreenBase : MonoBehaviour
{
	public virtual EScreen GetScreenType()
	{
		return EScreen.invalid;
	}

	public virtual void Init (object init_params)
	{
	}

	public virtual string GetBackGroungClipName ()
	{
		return "game_music";
	}

	public virtual float GetBackGroungVolume ()
	{
		return 1f;
	}

	public virtual float GetBackGroungPitch ()
	{
		return 1f;
	}

	public virtual void Start ()
	{
		SoundManager.PlayBackgroundMusic ();
		ScreenManager.ScreenIsLoaded (GetScreenType ());
	}

	/// <summary>
	/// The back key closes the queued window that is up, or else goes to the screen's OnBack.
	/// </summary>
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (WindowManager.current_window != null) {
				WindowManager.press_back ();
			} else {
				OnBack ();
			}
		}
	}

	public virtual void OnBack ()
	{
	}

	/// <summary>
	/// Если конкретный Screen переопределяет этот метод, то он 
	/// может запретить закрытие через ScreenManager.CloseSummaryScreens
	/// Например, забагованный туториал нотелся бы закрываться пока активен
	/// Но если он переводит на другой Screen, то это будет нормально.
	/// </summary>
	/// <returns><c>true</c>, если можно закрыть экран, <c>false</c> запретить закрытие.</returns>
	public virtual bool CanCloseScreen ()
	{
		return true;
	}
}
