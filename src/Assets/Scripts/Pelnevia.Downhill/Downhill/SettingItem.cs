/*
 * Base for setting rows driven by SettingsMenu, which calls OnSelect and OnDeselect as its cursor
 * moves and Refresh to reload stored values. ApplySprite swaps the row's Image between the two
 * sprites, so an Image must be on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class SettingItem : MonoBehaviour
{
    public Sprite normalSprite;
    public Sprite selectedSprite;

    abstract public void OnSelect();
    abstract public void OnDeselect();
    /// <summary>
    /// オプションの設定開始時に値を更新する
    /// </summary>
    abstract public void Refresh();

    /// <summary>
    /// 画像切り替え
    /// </summary>
    /// <param name="isSelected"></param>
    protected void ApplySprite(bool isSelected)
    {
        Image panel = GetComponent<Image>();
        if (isSelected)
            panel.sprite = selectedSprite;
        else
            panel.sprite = normalSprite;
    }
}
