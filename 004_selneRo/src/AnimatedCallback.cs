/*
 * Holds a multicast callback list: subscribers join and leave through the AnimCallback event, and
 * AddCallback invokes every subscriber in order, doing nothing while the list is empty.
 */
using UnityEngine;

public class AnimatedCallback : MonoBehaviour
{ 
    public delegate void OnCallback();
    OnCallback ask;
    public event OnCallback AnimCallback

    {
        add
        {
            OnCallback tmp;
            OnCallback original;
            // Lock-free update: the combined delegate is built from a snapshot, and the loop
            // retries if another thread replaced the field before CompareExchange could swap the
            // new one in.
            do
            {
                original = this.ask;
                tmp = (OnCallback)System.Delegate.Combine(original, value);
            } while (original != System.Threading.Interlocked.CompareExchange<OnCallback>(ref this.ask, tmp, original));
        }
        remove
        {
            OnCallback tmp;
            OnCallback original;
            do
            {
                original = this.ask;
                tmp = (OnCallback)System.Delegate.Remove(original, value);
            }
            while (original != System.Threading.Interlocked.CompareExchange<OnCallback>(ref this.ask, tmp, original));
        }
    }

    public void AddCallback()
    {
        if (this.ask != null)
        {
            this.ask();
        }
    }
}
