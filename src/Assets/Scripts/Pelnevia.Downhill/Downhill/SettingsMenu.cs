/*
 * Vertical cursor over a list of setting rows, moved by Up/Down bus messages with wrap-around at
 * both ends. Activate subscribes and selects the row at the cursor. Deactivate unsubscribes,
 * deselects every row and resets the cursor to 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class SettingsMenu : MonoBehaviour
{
    /// <summary>
    /// Index into m_entries. The list must not be empty before Activate or any cursor move.
    /// </summary>
    int cursol = 0;
    [SerializeField]
    private List<SettingItem> m_entries = new List<SettingItem>();
    /// <summary>
    /// 設定開始時の処理
    /// </summary>
    public void Activate()
    {
        EventBus.AddListener(ButtonMessage.Down, OnDown);
        EventBus.AddListener(ButtonMessage.Up, OnUp);
        // SelectEntry deselects the current row and then selects the same index, so this one call
        // works for the first selection too.
        SelectEntry(cursol);
    }
    public void Deactivate()
    {
        EventBus.RemoveListener(ButtonMessage.Down, OnDown);
        EventBus.RemoveListener(ButtonMessage.Up, OnUp);

        DeselectedAllEntry();
        cursol = 0;
    }
    /// <summary>
    /// エントリを登録
    /// </summary>
    /// <param name="entry"></param>
    public void AddEntry(SettingItem entry)
    {
        m_entries.Add(entry);
    }
    public void RefreshAll()
    {
        for (int i = 0; i < m_entries.Count; i++)
        {
            m_entries[i].Refresh();
        }
    }
    /// <summary>
    /// 現在のエントリの選択を解除して次のエントリを選択する(シークエンス通りに次回選択する）
    /// </summary>
    /// <param name="nextIndex"></param>
    private void SelectEntry(int nextIndex)
    {
        // The old row is deselected first, so its bus listeners are gone before the next row adds
        // its own.
        m_entries[cursol].OnDeselect();
        cursol = nextIndex;
        m_entries[cursol].OnSelect();
    }
    private void DeselectEntry()
    {
        m_entries[cursol].OnDeselect();
    }
    private void DeselectedAllEntry()
    {
        for (int i = 0; i < m_entries.Count; i++)
        {
            m_entries[i].OnDeselect();
        }
    }
    private void OnDown()
    {
        // Example: with 4 rows, Down from index 3 wraps to 0.
        if (cursol + 1 < m_entries.Count)
        {
            SelectEntry(cursol + 1);
        }
        else
        {
            SelectEntry(0);
        }

    }
    private void OnUp()
    {
        // Up from 0 wraps to the last index, Count − 1.
        if (cursol - 1 >= 0)
        {
            SelectEntry(cursol - 1);
        }
        else
        {
            SelectEntry(m_entries.Count - 1);
        }
    }

}
