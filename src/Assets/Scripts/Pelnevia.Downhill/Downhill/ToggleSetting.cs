/*
 * On/off setting row shown as a pair of Toggles kept opposite to each other, with isOn as the
 * value. While the row is selected, Submit flips the value, Left forces it on and Right forces it
 * off. UpdateIsOn sets both toggles, calls the setter unless m_isSetPlayerValue is raised, and
 * recolors. The toggles' own change events go through ChangeOff and ChangeOn, which flip isOn and
 * update the other toggle with its listeners briefly removed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ToggleSetting : SettingItem
{
    [SerializeField]
    private Toggle m_onToggle;
    [SerializeField]
    private Toggle m_offToggle;
    [SerializeField]
    private TextMeshProUGUI m_settingLabel;
    System.Action<bool> m_setPlayerValueFunc;
    System.Func<bool> m_getPlayerValueFunc;
    /// <summary>
    /// Chooses between highlighted and plain colors in UpdateColor.
    /// </summary>
    bool isSelect;
    /// <summary>
    /// While true, value changes update the toggles but skip the setter. Refresh raises it so that
    /// reloading does not write the value back.
    /// </summary>
    bool m_isSetPlayerValue;
    /// <summary>
    /// Current value. It starts true until Setup reads the stored one.
    /// </summary>
    bool isOn = true;
    /// <summary>
    /// トグルの初期化
    /// </summary>
    /// <param name="setPlayerValueFunc"></param>
    /// <param name="getPlayerValueFunc"></param>
    public void Setup(System.Action<bool> setPlayerValueFunc, System.Func<bool> getPlayerValueFunc)
    {
        m_setPlayerValueFunc = setPlayerValueFunc;
        m_getPlayerValueFunc = getPlayerValueFunc;
        // The setter is called once here with the value just read, since m_isSetPlayerValue is
        // false. Listeners are attached afterwards, so this first update does not reach ChangeOff
        // or ChangeOn.
        UpdateIsOn(getPlayerValueFunc());


        //ボタン役割を入れ替えた
        m_onToggle.onValueChanged.AddListener(OnChange);
        m_offToggle.onValueChanged.AddListener(OffChange);
    }

    public override void OnSelect()
    {
        // These bus listeners exist only while the row is selected.
        EventBus.AddListener(ButtonMessage.Submit, OnSubmit);
        EventBus.AddListener(ButtonMessage.Right, OnRight);
        EventBus.AddListener(ButtonMessage.Left, OnLeft);
        //テキスト色の変更
        m_settingLabel.color = UiColors.AccentLime;
        //背景色画像の変更
        ApplySprite(true);


        isSelect = true;
        //フラグによって色を変える

        UpdateColor();
    }
    public override void OnDeselect()
    {
        EventBus.RemoveListener(ButtonMessage.Submit, OnSubmit);
        EventBus.RemoveListener(ButtonMessage.Right, OnRight);
        EventBus.RemoveListener(ButtonMessage.Left, OnLeft);

        m_settingLabel.color = UiColors.White;
        ApplySprite(false);


        isSelect = false;
        UpdateColor();
    }

    /// <summary>
    /// エントリ開始時に値を最新に更新
    /// </summary>
    public override void Refresh()
    {
        m_isSetPlayerValue = true;
        SetValue(m_getPlayerValueFunc());
        m_isSetPlayerValue = false;
    }
    private void SetValue(bool _isOn)
    {
        UpdateIsOn(_isOn);
    }
    private void OnSubmit()
    {
        // Submit inverts the current value.
        UpdateIsOn(!isOn);
    }
    private void UpdateIsOn(bool _isOn)
    {
        isOn = _isOn;
        if (isOn)
        {
            m_onToggle.isOn = true;
            m_offToggle.isOn = false;
        }
        else
        {
            m_onToggle.isOn = false;
            m_offToggle.isOn = true;
        }
        if (!m_isSetPlayerValue)
        {
            m_setPlayerValueFunc(isOn);
        }
        UpdateColor();
    }
    private void ChangeOff()
    {
        isOn = !isOn;
        // Removing the off toggle's listeners before setting it keeps OffChange from running for
        // this change. RemoveAllListeners also drops any other listeners on that event, and only
        // OffChange is added back.
        m_offToggle.onValueChanged.RemoveAllListeners();
        if (isOn)
            m_offToggle.isOn = false;
        else
            m_offToggle.isOn = true;
        if (!m_isSetPlayerValue)
        {
            m_setPlayerValueFunc(isOn);
        }
        m_offToggle.onValueChanged.AddListener(OffChange);
    }
    private void ChangeOn()
    {
        isOn = !isOn;
        // Same guard for the on toggle. Only OnChange is re-added afterwards.
        m_onToggle.onValueChanged.RemoveAllListeners();
        if (isOn)
            m_onToggle.isOn = true;
        else
            m_onToggle.isOn = false;
        if (!m_isSetPlayerValue)
        {
            m_setPlayerValueFunc(isOn);
        }
        m_onToggle.onValueChanged.AddListener(OnChange);
    }
    /// <summary>
    /// Left always selects on and Right always selects off, whatever the current value. The setter
    /// is called even when the value is unchanged.
    /// </summary>
    private void OnLeft()
    {
        UpdateIsOn(true);
    }

    private void OnRight()
    {
        UpdateIsOn(false);
    }

    //トグルの見た目を更新
    private void UpdateColor()
    {
        // A selected row highlights the active side in accent lime and whitens the other side. An
        // unselected row whitens both. The on toggle uses its first child and that child's child,
        // while the off toggle uses its grandchild and great-grandchild, so the prefab hierarchy
        // must match.
        if (isSelect)
        {
            if (isOn)
            {
                m_onToggle.transform.GetChild(0).GetComponent<Image>().color = UiColors.AccentLime;
                m_onToggle.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = UiColors.AccentLime;
                m_offToggle.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = UiColors.White;
                m_offToggle.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().color = UiColors.White;
            }
            else
            {
                m_offToggle.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = UiColors.AccentLime;
                m_offToggle.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().color = UiColors.AccentLime;
                m_onToggle.transform.GetChild(0).GetComponent<Image>().color = UiColors.White;
                m_onToggle.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = UiColors.White;
            }
        }
        else
        {
            m_onToggle.transform.GetChild(0).GetComponent<Image>().color = UiColors.White;
            m_onToggle.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = UiColors.White;
            m_offToggle.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = UiColors.White;
            m_offToggle.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().color = UiColors.White;
        }

    }
    /// <summary>
    /// A change on the on toggle runs ChangeOff, which updates the opposite toggle.
    /// </summary>
    private void OnChange(bool value)
    {
        ChangeOff();
    }
    /// <summary>
    /// A change on the off toggle runs ChangeOn, which updates the on toggle.
    /// </summary>
    private void OffChange(bool value)
    {
        ChangeOn();
    }
}
