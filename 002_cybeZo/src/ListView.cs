using System.Collections.Generic;

/// <summary>
/// The list type the asset tables keep their entries in.
/// </summary>
public class ListView<T> : List<T>
{
}
