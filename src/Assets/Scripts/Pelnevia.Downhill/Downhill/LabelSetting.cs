/*
 * Setting row that holds only a text label. Selecting it turns the label accent lime and swaps in
 * the selected background sprite, and deselecting reverts both. Refresh, ResetState and
 * UpdateColor have empty bodies, so the row holds no value.
 */
using TMPro;
using UnityEngine;

public class LabelSetting : SettingItem
{
    [SerializeField]
    private TextMeshProUGUI m_settingLabel;
    bool isSelect;

    public void ResetState()
    {
    }

    public override void OnSelect()
    {
        m_settingLabel.color = UiColors.AccentLime;
        ApplySprite(true);
        isSelect = true;
        UpdateColor();
    }

    public override void OnDeselect()
    {
        m_settingLabel.color = UiColors.White;
        ApplySprite(false);
        isSelect = false;
        UpdateColor();
    }

    private void UpdateColor()
    {
    }

    public override void Refresh()
    {
    }
}
