using System;
using System.Collections.Generic;

/// <summary>
/// Cap index to cap level, as the old save format keeps the caps.
/// </summary>
[Serializable]
public class IntIntDictionary : Dictionary<int, int>
{
}
