// Stand-in for NGUI's BetterList<T>: a list whose backing array (buffer) and count (size) are
// public fields, as NTextList reads them. buffer may be longer than size; items past size are unused.
public class BetterList<T>
{
	public T[] buffer;
	public int size;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void Add(T item)
	{
		if (buffer == null) buffer = new T[8];
		else if (size == buffer.Length) System.Array.Resize(ref buffer, buffer.Length * 2);
		buffer[size++] = item;
	}

	public void RemoveAt(int index)
	{
		if (index < 0 || index >= size) return;
		--size;
		for (int i = index; i < size; ++i) buffer[i] = buffer[i + 1];
		buffer[size] = default(T);
	}

	public void Clear()
	{
		if (buffer != null) System.Array.Clear(buffer, 0, buffer.Length);
		size = 0;
	}
}
