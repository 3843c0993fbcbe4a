/*
 * Marker attributes with no members for property drawers to recognise, plus a wrapper that
 * enumerates its Items list, which must be assigned before enumeration.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnumFieldAttribute : PropertyAttribute { }

public class ReorderableListAttribute : PropertyAttribute { }

public class ReorderableList<T> : IEnumerable<T>
{
    public List<T> Items;

    public IEnumerator<T> GetEnumerator()
    {
        return Items.GetEnumerator();
    }
    IEnumerator<T> IEnumerable<T>.GetEnumerator()
    {
        return Items.GetEnumerator();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return Items.GetEnumerator();
    }
}
