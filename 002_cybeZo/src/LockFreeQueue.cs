/*
 * Bounded ring buffer guarded by one lock. Enqueue retries with a 1 ms sleep while the buffer is
 * full, and Dequeue returns default(T) when it is empty. head and tail only ever increase, and
 * each maps to a slot through its value modulo capacity, so Count is simply their difference.
 */
using System.Threading;

/// <summary>
/// 环形缓冲区，队列满时入队会等待，直到有空位。
/// </summary>
/// <typeparam name="T"></typeparam>
public class LockFreeQueue<T>
{
    public int head;
    public int tail;
    public T[] items;

    private int capacity;

    private readonly object syncRoot = new object();

    public LockFreeQueue() : this(64)
    {
    }

    public LockFreeQueue(int count)
    {
        items = new T[count];
        tail = head = 0;
        capacity = count;
    }

    public int Count
    {
        get { return tail - head; }
    }

    public bool IsEmpty()
    {
        return head == tail;
    }

    public void Clear()
    {
        head = tail = 0;
    }


    private bool IsFull()
    {
        return tail - head >= capacity;
    }

    public void Enqueue(T item)
    {
        while (true)
        {
            lock (syncRoot)
            {
                if (!IsFull())
                {
                    // Slot is the running tail wrapped into the array, e.g. capacity 4 and tail 5
                    // give slot 1.
                    int slot = tail % capacity;
                    items[slot] = item;
                    tail++;
                    return;
                }
            }
            Thread.Sleep(1);
        }
    }

    public T Dequeue()
    {
        lock (syncRoot)
        {
            if (IsEmpty())
            {
                // An empty queue returns default(T), which looks the same as a stored default
                // value.
                return default(T);
            }

            int slot = head % capacity;
            T t = items[slot];
            head++;
            return t;
        }
    }
}
