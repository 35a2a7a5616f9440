/*
 * Keeps string keys and string values as two index-aligned lists on an asset and rebuilds a
 * dictionary from them; Create must run before Add.
 */
using UnityEngine;
using System.Collections.Generic;

public class DicStringStringHolder : ScriptableObject {
    public List<string> key;
    public List<string> value;

    public void Create() {
        key = new List<string>();
        value = new List<string>();
    }

    public void Add(string s1, string s2) {
        key.Add(s1);
        value.Add(s2);
    }

    public Dictionary<string, string> genDic() {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        for (int i = 0; i < key.Count; i++) {
            // A repeated key makes Dictionary.Add throw.
            dic.Add(key[i], value[i]);
        }
        return dic;
    }
}
