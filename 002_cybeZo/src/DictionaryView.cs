using System.Collections.Generic;

/// <summary>
/// The dictionary type the asset tables and the event router keep their maps in.
/// </summary>
public class DictionaryView<TKey, TValue> : Dictionary<TKey, TValue>
{
}
