using System.Collections.Generic;

/// <summary>
/// Hands out the store's formatted prices by sku.
/// </summary>
public delegate Dictionary<string, string> DictionaryDelegate ();
