/*
 * Keeps string keys and string-list values as two index-aligned lists on an asset and rebuilds a
 * dictionary from them; Create must run before Add.
 */
using UnityEngine;
using System.Collections.Generic;

public class DicStringListHolder : ScriptableObject {
    public List<string> key;
    public List<List<string>> value;

    public void Create() {
        key = new List<string>();
        value = new List<List<string>>();
    }

    public void Add(string s1, List<string> list) {
        key.Add(s1);
        value.Add(list);
    }

    public Dictionary<string, List<string>> genDic() {
        Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
        for (int i=0; i<key.Count; i++) {
            // Pairs entries by index, so a repeated key makes Dictionary.Add throw.
            dic.Add(key[i],value[i]);
        }
        return dic;
    }
}
