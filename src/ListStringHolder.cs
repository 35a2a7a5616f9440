/*
 * Finds an entry in an asset-held string list by substring and by a zero-based count of matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListStringHolder : ScriptableObject
{
    public List<string> list = new List<string>();

    public string getPartName(string prefix, int index)
    {
        string ret = string.Empty;
        foreach (string s in list)
        {
            if (s.Contains(prefix))
            {
                // Counts matches down, so index 1 returns the second entry containing prefix. If
                // too few entries match, the result is an empty string.
                index--;
                if (index < 0)
                {
                    ret = s;
                    break;
                }
            }
        }
        return ret;
    }
}
