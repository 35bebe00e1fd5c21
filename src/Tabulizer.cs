/*
 * Keeps a persisted log of tab-separated records. Start reloads the stored count and one
 * PrefString per entry, AddRecord appends a new line and bumps the count, and Share joins all
 * lines and hands them to HShare.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tabulizer : MonoBehaviour
{
    public static List<PrefString> records;
    public static PrefInt recordsCount;

    private void Start()
    {
        records = new List<PrefString>();
        recordsCount = new PrefInt("recordsCount", Pref.MergeType.Greater, 0);
        for (int i = 0; i < recordsCount.content; i++)
        {
            records.Add(new PrefString("records_" + i, Pref.MergeType.Local, "empty"));
        }
    }

    // External call

    public static void AddRecord(params System.Object[] list)
    {
        // Needs Start to have run first; AddRecord("a", 5) with a count of 2 stores "2\ta\t5\t\n"
        // under records_2.
        records.Add(new PrefString("records_" + recordsCount.content, Pref.MergeType.Local, "empty"));
        var record = recordsCount.content + "\t";
        for (int i = 0; i < list.Length; i++)
        {
            record += list[i].ToString() + "\t";
        }
        record += "\n";
        records[recordsCount.content].SetValue(record);
        recordsCount.Add(1);
    }

    public void Share()
    {
        var allRecords = string.Empty;
        for (int i = 0; i < recordsCount.content; i++)
        {
            allRecords += records[i].content;
        }

        HShare.ShareA(allRecords);
    }
}
