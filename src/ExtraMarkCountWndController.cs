/*
 * Shows how many extra scatter, wild and bonus marks the player holds. It reads the counts from
 * World.player at Start and again on each Player.onExtraMarksCountChanged event, and unsubscribes
 * in OnDestroy. OnUpdatePrices copies the store's formatted prices into the m_Prices labels. It
 * picks each slot by matching keywords in the product id through GetIndexByProduct.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Контроллер окна количества дополнительных меток.
/// </summary>
[Obfuscation(Exclude = true)]
public class ExtraMarkCountWndController : MonoBehaviour
{
    public UILabel labelScatterCount;
	public UILabel labelWildCount;
	public UILabel labelBonusCount;
	
	[SerializeField]
    private UILabel[] m_Prices;

    private Dictionary<string, UILabel> m_ProductLabel = new Dictionary<string, UILabel>();
    
    /// <summary>
    /// Событие обновления цен.
    /// </summary>
    public event EventHandler m_OnUpdatePrices;

    /// <summary>
    /// Получить индекс вывода лейбла для элемента товара.
    /// </summary>
    private int GetIndexByProduct(string product)
    {
        // Checks run in order, so an id containing both "scatter" and "wild" maps to 2. An id such
        // as "bonus_x2" is excluded and returns -1, while "extra_bonus" returns 0.
        if (product.Contains("scatter"))
            return 2;
        if (product.Contains("wild"))
            return 1;
        if (product.Contains("bonus") && !product.Contains("bonus_x"))
            return 0;
        return -1;
    }

    /// <summary>
    /// Инициализация цен.
    /// </summary>
    private IEnumerator InitPrices()
    {        
        yield return 0;
    }

    /// <summary>
    /// Обновление цен.
    /// </summary>
    private void OnUpdatePrices(object sender, EventArgs e)
    {
        foreach (KeyValuePair<string, string> pair in OpenIABSlots.formatted_prices)
        {
            var index = GetIndexByProduct(pair.Key);

            // -1 means no slot. Matched ids need m_Prices to hold at least three labels, for
            // indexes 0 to 2.
            if (index != -1)
                m_Prices[index].text = pair.Value;
        }
    }

    /// <summary>
    /// Запуск скрипта.
    /// </summary>
    void Awake()
    {
    }

    void Start()
    {
        Player.onExtraMarksCountChanged += UpdateLabels;
        // UpdateLabels ignores its arguments, so any values fill the labels on start.
        UpdateLabels(EExtraMarkType.mark, 0);
    }

    void UpdateLabels(EExtraMarkType markType, int count)
    {
        // All three labels are refreshed from the player whichever mark type changed.
        labelScatterCount.text = World.player.get_extra_scatter_count().ToString();
        labelWildCount.text = World.player.get_extra_wild_count().ToString();
        labelBonusCount.text = World.player.get_extra_bonus_count().ToString();
    }

    /// <summary>
    /// Скрытие скрипта.
    /// </summary>
    void OnDestroy()
    {
        Player.onExtraMarksCountChanged -= UpdateLabels;
    }
}
