/*
 * Runs the mega-win popup with the same flow as the big-win one. Init takes a float array of win
 * amount, bet multiplier and two limits, mutes the music and loops the textures. On show, hideD
 * counts the money label up and then fades and hides. hideClick fades everything early and hides
 * at the tween's end. hide restores the screen's music volume. The count-up here lasts 5 to 6
 * seconds for multipliers at or above the lower limit.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class Window_WinMegaWin : WindowBase
{
    public GameObject moneyLabel;
    public Texture2D[] textures;
    public Material mat;
    public Material matTrans;
    int texCount = 0;
    float winAmount;
    float totalBetMul;
    float limitBattom;
    float limitTop;
    public GameObject[] winObjs;
    bool isClick = false;
    /// <summary>
    /// Seconds accumulated in Update; hideClick uses it to decide whether to swap to the ending
    /// sound.
    /// </summary>
    float time = 0;

    public override EGameWindow GetWindowType() { return EGameWindow.wnd_mega_win; }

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

        // prms must hold at least four values, read in this order.
        winAmount = prms[0];
        totalBetMul = prms[1];
        limitBattom = prms[2];
        limitTop = prms[3];
        SoundManager.SetBgMusicVolume(0f);
        StartCoroutine(textureAnim());
    }

    IEnumerator textureAnim()
    {
        while (true)
        {
            // Advances one texture every 0.1 s and wraps to the first after the last.
            mat.mainTexture = textures[texCount];
            texCount++;
            if (texCount == textures.Length)
            {
                texCount = 0;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    public override void OnWindowShow()
    {
        base.OnWindowShow();
        StartCoroutine(hideD());
    }
    IEnumerator hideD()
    {
        yield return new WaitForSeconds(0.6f);
        // The ratio is capped at 1 but not floored. Ratio 1.5 gives 6 s, ratio 0.5 gives 5.5 s,
        // and ratio -0.2 gives 4.8 s.
        float duration = 5 + (((totalBetMul - limitBattom) / (limitTop - limitBattom)) > 1 ? 1 : (totalBetMul - limitBattom) / (limitTop - limitBattom) * 1);
        var tv = TweenValue.BeginUILabel(moneyLabel, moneyLabel.transform, duration, 0, winAmount, "{0:0}");
        tv.callWhenFinished = "OnEndTweenMoney";
        // Fixed wait measured from the tween start, independent of duration.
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
            SoundManager.StopFX("mega_win");
            SoundManager.PlayFX("Mega Win Ending");
        }
        // Fades the root and first child over 0.5 s. The root tween later calls hide.
        var tw = TweenAlpha.Begin(gameObject, 0.5f, 0f);
        TweenAlpha.Begin(transform.GetChild(0).gameObject, 0.5f, 0f);
        matTrans.SetColor("_Color", Color.white);
        foreach (var obj in winObjs)
        {
            // Switches to the transparent material so TweenAlpha can fade the win objects.
            obj.GetComponent<MeshRenderer>().material = matTrans;
            TweenAlpha.Begin(obj, 0.5f, 0f);
        }
        tw.eventReceiver = gameObject;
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
            // Shows the exact amount with up to two decimals after the rounded count-up.
            moneyLabel.GetComponent<UILabel>().text = string.Format("{0:0.##}", winAmount);
        }
    }

    /// <summary>
    /// Empty, so back input is ignored while the window is open.
    /// </summary>
    public override void OnBack() { }
}
