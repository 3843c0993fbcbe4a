/*
 * Adds, tests, inverts and prints layer mask bits; because LayerMask is a struct, Set and Invert
 * change a copy, so callers must keep the mask they return.
 */
using UnityEngine;

public static class LayerMaskExtensions {
    public static LayerMask Set(this LayerMask thisMask, LayerMask mask) {
        thisMask |= mask.value;
        return thisMask;
    }
    public static LayerMask Set(this LayerMask thisMask, params string[] layerNames) {
        // The layer names go through LayerMask.GetMask before being ORed in.
        return thisMask.Set(LayerMask.GetMask(layerNames));
    }
    public static bool IsSet(this LayerMask thisMask, LayerMask mask) {
        return (thisMask & mask) > 0;
    }
    public static bool IsSet(this LayerMask thisMask, params string[] layerNames) {
        return thisMask.IsSet(LayerMask.GetMask(layerNames));
    }
    public static LayerMask Invert(this LayerMask thisMask) {
        thisMask.value = ~thisMask.value;
        return thisMask;
    }
    public static string Output(this LayerMask thisMask) {
        char[] chars = new char[32];
        int index = 0;
        int value = thisMask.value;
        // Emits all 32 bits starting with the lowest, so mask 5 prints "101" followed by 29 zeros.
        while(index < 32) {
            chars[index++] = ((value & 1) == 1) ? '1' : '0';
            value = value >> 1;
        }

        return new string(chars);
    }
}
