/*
 * Plain data holder: a string key, a repeat flag and a repeat count.
 */
using UnityEngine;

namespace Cydalor.Core {
    public class ScheduleSettings {
        public string key;
        public bool repeating;
        public int repeatCount;
    }
}
