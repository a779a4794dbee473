/*
 * Maps a pair of keys to a value by nesting one dictionary inside another per first key.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>> {

    /// <summary>
    /// Hides the base indexer. Reading a missing first key adds an empty inner dictionary, so even
    /// a plain lookup grows the outer map.
    /// </summary>
    public new Dictionary<T2, T3> this[T1 key] {
        get {
            if (!this.ContainsKey(key)) {
                Add(key, new Dictionary<T2, T3>());
            }
            Dictionary<T2, T3> dico;
            TryGetValue(key, out dico);

            return dico;
        }
    }
    /// <summary>
    /// Checks both levels without adding entries, unlike the indexer.
    /// </summary>
    public bool ContainsKey(T1 key1, T2 key2) {
        Dictionary<T2, T3> dico;
        TryGetValue(key1, out dico);
        if(dico == null) {

            return false;
        }
        else {
            
            return dico.ContainsKey(key2);
        }
    }
}
