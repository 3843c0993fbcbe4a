using System;
using System.Collections.Generic;

namespace Cydalor.Core.Utility {
    /// <summary>
    /// Serializable dictionary for storing object data (e.g. Level Data)
    /// </summary>
    [Serializable]
    public class VarDictionary : Dictionary<string, System.Object> {
        public VarDictionary() : base() {}
    
        /// <summary>
        /// Uses the object's key to get an argument and cast it back to the given type.
        /// </summary>
        public T GetVar<T>(string key) {
            // A missing key gives default(T). A stored value of another type throws
            // InvalidCastException, for example a boxed int read as long.
            return this.ContainsKey(key) ? (T) this[key] : default(T);
        }
    
        /// <summary>
        /// Simple setter for adding a value to the dictionary
        /// </summary>
        public void SetVar<T>(string key, T value) {
            // The indexer overwrites an existing key, where Add would throw.
            this[key] = value;
        }
    }
}
