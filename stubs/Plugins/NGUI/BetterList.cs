// Stand-in for NGUI's BetterList<T>: a growable array with a public buffer and size.
using System;

public class BetterList<T> {
    public T[] buffer = new T[0];
    public int size;

    public void Add(T item) {
        if (size == buffer.Length) Array.Resize(ref buffer, Math.Max(8, buffer.Length * 2));
        buffer[size++] = item;
    }
}
