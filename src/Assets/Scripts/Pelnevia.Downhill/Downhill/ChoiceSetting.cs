/*
 * Setting row that steps through the ordered entries of an OptionList, using arrow buttons or
 * Left/Right bus messages. Setup stores a getter and a setter and converts the stored value into a
 * position in the option list. Each step writes that option's value back through the setter and
 * updates the label. The Left/Right listeners exist only between OnSelect and OnDeselect. The
 * language listener added in Setup stays registered and redraws the label a frame after the
 * language changes.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 列挙型　コンフィグなど
/// </summary>
public class ChoiceSetting : SettingItem
{
    [SerializeField]
    private Button m_leftArrow;
    [SerializeField]
    private Button m_rightArrow;
    [SerializeField]
    private TextMeshProUGUI m_settingLabel;
    [SerializeField]
    private TextMeshProUGUI m_enumLabel;
    OptionList m_options;
    System.Action<int> m_setPlayerValueFunc;
    System.Func<int> m_getPlayerValueFunc;
    /// <summary>
    /// Holds an index into m_options.Entries, not the stored value itself.
    /// </summary>
    int m_currentValue;
    private ColorBlock m_selectedColorBlock = new ColorBlock();
    private ColorBlock m_unSelectedColorBlock = new ColorBlock();
    //ラベルを翻訳せずに表示するためのフラグ
    bool rawLabelFlg;

    /// <summary>
    /// 列挙型 初期化
    /// </summary>
    /// <param name="options"></param>
    /// <param name="rawLabel"></param>
    /// <param name="getPlayerValueFunc"></param>
    /// <param name="setPlayerValueFunc"></param>
    public void Setup(OptionList options, bool rawLabel, System.Func<int> getPlayerValueFunc,
        System.Action<int> setPlayerValueFunc)
    {
        rawLabelFlg = rawLabel;
        m_options = options;
        m_setPlayerValueFunc = setPlayerValueFunc;
        m_getPlayerValueFunc = getPlayerValueFunc;
        // Setup must run before Refresh or any step, because those use the stored callbacks and
        // m_options.
        m_currentValue = PositionOf(getPlayerValueFunc());
        SetLabel(options.GetLabel(m_currentValue), !rawLabelFlg);

        // Clicking an arrow goes through the same stepping code as the bus messages.
        m_leftArrow.onClick.AddListener(OnClickLeft);
        m_rightArrow.onClick.AddListener(OnClickRight);

        // The selected block is applied to an arrow that still has a step available. The
        // unselected block, translucent in every state, is applied at an end.
        m_selectedColorBlock.normalColor = UiColors.White;
        m_selectedColorBlock.highlightedColor = UiColors.TertiaryLime;
        m_selectedColorBlock.pressedColor = UiColors.AccentLime;
        m_selectedColorBlock.colorMultiplier = 1;
        m_unSelectedColorBlock.normalColor = UiColors.TranslucentWhite;
        m_unSelectedColorBlock.highlightedColor = UiColors.TranslucentWhite;
        m_unSelectedColorBlock.pressedColor = UiColors.TranslucentWhite;
        m_unSelectedColorBlock.colorMultiplier = 1;
        UpdateColor();

        EventBus.AddListener(GameEvent.LanguageChanged, OnLanguageChanged);
    }

    public override void OnDeselect()
    {
        // Left/Right bus listeners exist only while the row is selected, so an unselected row
        // responds only to arrow clicks.
        EventBus.RemoveListener(ButtonMessage.Left, OnLeft);
        EventBus.RemoveListener(ButtonMessage.Right, OnRight);
        m_settingLabel.color = UiColors.White;
        m_enumLabel.color = UiColors.White;
        ApplySprite(false);
    }
    public override void OnSelect()
    {
        EventBus.AddListener(ButtonMessage.Left, OnLeft);
        EventBus.AddListener(ButtonMessage.Right, OnRight);
        m_settingLabel.color = UiColors.AccentLime;
        m_enumLabel.color = UiColors.AccentLime;
        ApplySprite(true);
    }
    /// <summary>
    /// エントリ開始時に値を最新に更新
    /// </summary>
    public override void Refresh()
    {
        // Re-reads the stored value, since it may have been changed from outside this row.
        m_currentValue = PositionOf(m_getPlayerValueFunc());
        UpdateLabel();
        UpdateColor();
    }

    /// <summary>
    /// The position of the option a stored value stands at (the last option not above it)
    /// </summary>
    private int PositionOf(int value)
    {
        // Counts the options whose value is at or below the stored value, subtracts one and clamps
        // at 0. Example: entry values 0, 50 and 100 with a stored 70 give a count of 2, so
        // position 1. A stored −5 gives a count of 0, clamped to position 0. The result is the
        // matching index only when the entry values ascend.
        return Mathf.Max(0, m_options.Entries.Values.Count(option => option <= value) - 1);
    }

    private void OnLanguageChanged()
    {
        // The label redraw is deferred through the Scheduler rather than run at once.
        Scheduler.DoActionNextFrame(UpdateLabel, 1);
    }

    private void UpdateLabel()
    {
        SetLabel(m_options.GetLabel(m_currentValue), !rawLabelFlg);
    }
    /// <summary>
    /// 値の設定
    /// </summary>
    /// <param name="text"></param>
    /// <param name="translate"></param>
    private void SetLabel(string text, bool translate)
    {
        // translate is the inverse of rawLabelFlg. When it is set, the option label goes through
        // Localizer.Translate.
        if (translate)
        {
            m_enumLabel.text = Localizer.Translate(text);
        }
        else
        {
            m_enumLabel.text = text;
        }
    }

    private void OnRight()
    {
        // Stops at the last entry without wrapping. At the end, only the arrow colors refresh and
        // the setter is not called. Example: with 3 entries at position 2, 3 < 3 is false.
        if (m_currentValue + 1 < m_options.Entries.Count)
        {
            m_currentValue++;
            // The setter receives the option's value, not its position.
            m_setPlayerValueFunc(m_options.Entries.Values.ElementAt(m_currentValue));
            UpdateLabel();
        }
        UpdateColor();
    }

    private void OnLeft()
    {
        // At position 0 the value stays the same and the setter is not called.
        if (m_currentValue - 1 >= 0)
        {
            m_currentValue--;
            m_setPlayerValueFunc(m_options.Entries.Values.ElementAt(m_currentValue));
            UpdateLabel();
        }
        UpdateColor();
    }
    /// <summary>
    /// 矢印の見た目を現在の値に合わせて変更する
    /// </summary>
    private void UpdateColor()
    {
        // At an interior position both arrows use the selected block. At position 0 only the left
        // arrow's colors are assigned, and at the last position only the right arrow's. With a
        // single entry, the position-0 branch is taken.
        if (m_currentValue - 1 >= 0 && m_currentValue + 1 < m_options.Entries.Count)
        {
            m_leftArrow.colors = m_selectedColorBlock;
            m_rightArrow.colors = m_selectedColorBlock;
        }
        else if (m_currentValue - 1 < 0)
        {
            m_leftArrow.colors = m_unSelectedColorBlock;
        }
        else if (m_currentValue + 1 >= m_options.Entries.Count)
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
