/*
 * Stores the heap in an array that starts with 16 slots and doubles when full. Push appends the
 * item and sifts it up; Pop moves the last item to the root and sifts it down.
 */
using System;

/// <summary>
/// Max-heap on CompareTo over Heap's sift methods: Top is the greatest item.
/// </summary>
public class PriorityQueue<T> where T : IComparable<T>
{
    private T[] items = new T[16];
    private int count;

    public void Push(T item)
    {
        if (count == items.Length)
        {
            Array.Resize(ref items, count * 2);
        }
        items[count] = item;
        Heap<T>.heapAdjustFromBottom(items, count);
        count++;
    }

    public void Pop()
    {
        count--;
        items[0] = items[count];
        // Clearing the old last slot leaves the moved item held only at the root.
        items[count] = default(T);
        Heap<T>.heapAdjustFromTop(items, 0, count);
    }

    public T Top()
    {
        return items[0];
    }

    public bool Empty()
    {
        return count == 0;
    }

    public int Count()
    {
        return count;
    }
}
