/*
 * Runs the big-win popup. Init needs a float array of win amount, bet multiplier and lower and
 * upper limits; otherwise the window hides. It mutes background music, puts the animated material
 * on the win objects and loops through the textures every 0.1 s. On show, hideD counts the money
 * label up from zero, fades the first child and hides. hideClick fades everything over 0.5 s and
 * hides when the tween ends. hide restores the current screen's music volume.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class Window_WinBigWin : WindowBase
{
    public GameObject moneyLabel;
    float winAmount;
    float totalBetMul;
    float limitBattom;
    float limitTop;
    public Texture2D[] textures;
    public Material mat;
    public Material matTrans;
    int texCount = 0;
    public GameObject[] winObjs;
    bool isClick = false;
    /// <summary>
    /// Seconds accumulated in Update; hideClick switches sounds only when under 5.
    /// </summary>
    float time = 0;

    public override EGameWindow GetWindowType() { return EGameWindow.wnd_big_win; }

    internal override bool CanShowBanner()
    {
        return true;
    }

    void Update()
    {
        time += Time.deltaTime;
    }
    public override void Init(object init_params)
    {
        if (init_params == null || !(init_params is float[]))
        {
            hide();
            return;
        }
        foreach (var obj in winObjs)
        {
            obj.GetComponent<MeshRenderer>().material = mat;
        }
        float[] prms = (float[])init_params;

        // The array needs at least four elements.
        winAmount = prms[0];
        totalBetMul = prms[1];
        limitBattom = prms[2];
        limitTop = prms[3];
        SoundManager.SetBgMusicVolume(0f);
        StartCoroutine(textureAnim());
    }

    public override void OnWindowShow()
    {
        base.OnWindowShow();
        StartCoroutine(hideD());
    }
    IEnumerator textureAnim()
    {
        while (true)
        {
            // texCount is kept between runs, so the animation resumes where it stopped. The loop
            // ends only when Unity stops the coroutine.
            mat.mainTexture = textures[texCount];
            texCount++;
            if (texCount == textures.Length)
            {
                texCount = 0;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    IEnumerator hideD()
    {
        yield return new WaitForSeconds(0.6f);
        // The bet multiplier sets the count-up length. With totalBetMul 15 and limits 10 to 20,
        // the duration is 3 + 0.5 × 2 = 4 s. It is not clamped, so multipliers above limitTop run
        // longer than 5 s.
        float duration = 3 + ((totalBetMul - limitBattom) / (limitTop - limitBattom)) * 2;
        var tv = TweenValue.BeginUILabel(moneyLabel, moneyLabel.transform, duration, 0, winAmount, "{0:0}");
        tv.callWhenFinished = "OnEndTweenMoney";
        // This wait is fixed and does not follow duration, so the fade starts 5.8 s after the
        // count-up starts.
        yield return new WaitForSeconds(5.8f);
        TweenAlpha.Begin(gameObject.transform.GetChild(0).gameObject, 0.5f, 0f);
        yield return new WaitForSeconds(0.6f);
        hide();
    }
    public void hideClick()
    {
        isClick = true;
        if (time < 5f)
        {
            SoundManager.StopFX("double_loop");
            SoundManager.PlayFX("Big Win Ending");
        }
        var tw = TweenAlpha.Begin(gameObject, 0.5f, 0f);
        TweenAlpha.Begin(transform.GetChild(0).gameObject, 0.5f, 0f);
        mat.SetColor("_Color", Color.white);
        foreach (var obj in winObjs)
        {
            obj.GetComponent<MeshRenderer>().material = matTrans;
            TweenAlpha.Begin(obj, 0.5f, 0f);
        }
        tw.eventReceiver = gameObject;
        // When the root fade finishes, the tween calls hide by name.
        tw.callWhenFinished = "hide";
    }
    public override void hide()
    {
        base.hide();
        SoundManager.SetBgMusicVolume(ScreenManager.get_current_screen().GetBackGroungVolume());
    }
    private void OnEndTweenMoney()
    {
        if (moneyLabel != null)
        {
            // Replaces the rounded tween text with the exact amount to two decimals. For example,
            // 1234.5 shows as "1234.5".
            moneyLabel.GetComponent<UILabel>().text = string.Format("{0:0.##}", winAmount);
        }
    }

    /// <summary>
    /// Empty, so the back action does nothing while this window is open.
    /// </summary>
    public override void OnBack() { }
}
