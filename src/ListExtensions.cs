/*
 * Shortens lists in place: Truncate keeps the first numItemsToKeep items and TruncateFromBeginning
 * keeps the last; lists that are already that short are untouched.
 */
using System.Collections.Generic;

public static class ListExtensions {
    public static void Truncate<T>(this List<T> list, int numItemsToKeep) {
        if(list.Count <= numItemsToKeep) return;

        int index = numItemsToKeep;
        // A list of five items keeping two removes three, starting at index 2.
        int count = list.Count - numItemsToKeep;

        list.RemoveRange(index, count);
    }

    public static void TruncateFromBeginning<T>(this List<T> list, int numItemsToKeep) {
        if(list.Count <= numItemsToKeep) return;

        int index = 0;
        int count = list.Count - numItemsToKeep;

        list.RemoveRange(index, count);
    }
}
