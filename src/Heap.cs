/*
 * Static max-heap helpers over plain arrays of comparable items. HeapSort first builds a max-heap
 * in place, then repeatedly moves the root to the end, giving ascending order. heapAdjustFromTop
 * sifts one item down within the first len entries, and heapAdjustFromBottom sifts one item up
 * toward the root.
 */
using UnityEngine;

public class Heap<T> where T : System.IComparable<T>
{
    public static void HeapSort(T[] objects)
    {
        // Starts at the last parent, Length/2-1; for 5 items that is index 1, so leaves 2 to 4 are
        // skipped.
        for (int i = objects.Length / 2 - 1; i >= 0; --i)
            heapAdjustFromTop(objects, i, objects.Length);
        
        for (int i = objects.Length - 1; i > 0; --i)
        {
            // The root is the largest of the first i+1 items; moving it to i and sifting over
            // length i leaves the sorted tail untouched.
            swap(objects, i, 0);
            heapAdjustFromTop(objects, 0, i);
        }
    }
    
    public static void heapAdjustFromBottom(T[] objects, int n)
    {
        for (int child = n, parent = (child - 1) / 2; child > 0 && objects[parent].CompareTo(objects[child]) < 0; child = parent, parent = (child - 1) / 2)
            swap(objects, child, parent);
    }
    
    public static void heapAdjustFromTop(T[] objects, int n, int len)
    {
        for (int parent = n, child; (parent << 1) + 1 < len; parent = child)
        {
            // Moves to the right child when it is larger, so the parent is compared with its
            // largest child.
            if ((child = (parent << 1) + 1) + 1 < len && objects[child].CompareTo(objects[child + 1]) < 0)
                ++child;
            
            // Stops only when the parent is strictly greater; on a tie it still swaps and keeps
            // going.
            if (objects[parent].CompareTo(objects[child]) > 0)
                return;
            
            swap(objects, parent, child);
        }
    }
    
    private static void swap(T[] objects, int a, int b)
    {
        T temp = objects[a];
        objects[a] = objects[b];
        objects[b] = temp;
    }
}
