/*
 * Setting row that edits an integer through a UI Slider, moved by a fixed step from arrow clicks,
 * or from Left/Right bus messages while the row is selected. Setup sets the slider range, the step
 * and the value callbacks, then listens for slider changes. Every change, from the arrows or from
 * dragging, goes to the setter and recolors the arrows. Selecting the row tints the label, the
 * slider's first child and the fill in accent lime.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// スライダー
/// </summary>
public class SliderSetting : SettingItem
{
    [SerializeField]
    private Button m_leftArrow;
    [SerializeField]
    private Button m_rightArrow;
    [SerializeField]
    private TextMeshProUGUI m_settingLabel;
    [SerializeField]
    private Slider m_slider;
    System.Action<int> m_setPlayerValueFunc;
    System.Func<int> m_getPlayerValueFunc;
    /// <summary>
    /// Amount added or subtracted per arrow step. The slider clamps the result to its min/max
    /// range.
    /// </summary>
    int slideStepAmount;
    private ColorBlock m_selectedColorBlock = new ColorBlock();
    private ColorBlock m_unSelectedColorBlock = new ColorBlock();
    override public void OnSelect()
    {
        EventBus.AddListener(ButtonMessage.Left, OnLeft);
        EventBus.AddListener(ButtonMessage.Right, OnRight);
        m_settingLabel.color = UiColors.AccentLime;
        ApplySprite(true);
        // Needs an Image on the slider's first child and on its fill rect.
        m_slider.transform.GetChild(0).GetComponent<Image>().color = UiColors.AccentLime;
        m_slider.fillRect.GetComponent<Image>().color = UiColors.AccentLime;
    }
    override public void OnDeselect()
    {
        EventBus.RemoveListener(ButtonMessage.Left, OnLeft);
        EventBus.RemoveListener(ButtonMessage.Right, OnRight);
        m_settingLabel.color = UiColors.White;
        ApplySprite(false);
        m_slider.transform.GetChild(0).GetComponent<Image>().color = UiColors.White;
        m_slider.fillRect.GetComponent<Image>().color = UiColors.White;
    }
    /// <summary>
    /// スライダーの初期化
    /// </summary>
    /// <param name="minValue"></param>
    /// <param name="maxValue"></param>
    /// <param name="step"></param>
    /// <param name="setPlayerValueFunc"></param>
    /// <param name="getPlayerValueFunc"></param>
    public void Setup(int minValue, int maxValue, int step, System.Action<int> setPlayerValueFunc, System.Func<int> getPlayerValueFunc)
    {
        m_slider.minValue = minValue;
        m_slider.maxValue = maxValue;
        slideStepAmount = step;
        m_setPlayerValueFunc = setPlayerValueFunc;
        m_getPlayerValueFunc = getPlayerValueFunc;
        // The value is set before the onValueChanged listener is attached, so the initial value is
        // not written back through the setter.
        SetValue(getPlayerValueFunc());

        m_leftArrow.onClick.AddListener(OnClickLeft);
        m_rightArrow.onClick.AddListener(OnClickRight);
        m_selectedColorBlock.normalColor = UiColors.White;
        m_selectedColorBlock.highlightedColor = UiColors.TertiaryLime;
        m_selectedColorBlock.pressedColor = UiColors.AccentLime;
        m_selectedColorBlock.colorMultiplier = 1;
        m_unSelectedColorBlock.normalColor = UiColors.TranslucentWhite;
        m_unSelectedColorBlock.highlightedColor = UiColors.TranslucentWhite;
        m_unSelectedColorBlock.pressedColor = UiColors.TranslucentWhite;
        m_unSelectedColorBlock.colorMultiplier = 1;

        m_slider.onValueChanged.AddListener(OnValueChange);
        UpdateColor();
    }

    /// <summary>
    /// エントリ開始時に値を最新に更新
    /// </summary>
    override public void Refresh()
    {
        // The listener is attached by now, so if the stored value differs from the slider, the
        // change also flows back through the setter and recolors the arrows.
        SetValue(m_getPlayerValueFunc());
        UpdateColor();
    }
    /// <summary>
    /// 値を設定
    /// </summary>
    /// <param name="value"></param>
    private void SetValue(int value)
    {
        m_slider.value = value;
    }
    private void OnLeft()
    {
        // onValueChanged fires only when the clamped value actually changes. At a range end,
        // nothing is written.
        m_slider.value -= slideStepAmount;
    }
    private void OnRight()
    {
        m_slider.value += slideStepAmount;
    }
    private void OnValueChange(float value)
    {
        UpdatePlayerPref();
    }
    /// <summary>
    /// プレイヤーの設定値を更新
    /// </summary>
    private void UpdatePlayerPref()
    {
        // The slider's float value is truncated to int for the setter.
        m_setPlayerValueFunc((int)m_slider.value);
        UpdateColor();
    }
    /// <summary>
    /// スライダーの見た目更新
    /// </summary>
    private void UpdateColor()
    {
        // Tests one step against 0 and maxValue. Example with max 10 and step 2: value 5 lights
        // both arrows, value 1 dims the left arrow (1 − 2 < 0), and value 9 dims the right arrow
        // (9 + 2 > 10). Only the arrow named in the chosen branch is assigned.
        if (m_slider.value - slideStepAmount >= 0 && m_slider.value + slideStepAmount <= m_slider.maxValue)
        {
            m_leftArrow.colors = m_selectedColorBlock;
            m_rightArrow.colors = m_selectedColorBlock;
        }
        else if (m_slider.value - slideStepAmount < 0)
        {
            m_leftArrow.colors = m_unSelectedColorBlock;
        }
        else if (m_slider.value + slideStepAmount > m_slider.maxValue)
        {
            m_rightArrow.colors = m_unSelectedColorBlock;
        }
    }
    private void OnClickLeft()
    {
        OnLeft();
    }
    private void OnClickRight()
    {
        OnRight();
    }
}
