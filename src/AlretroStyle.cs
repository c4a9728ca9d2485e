/*
 * Data shapes for a style payload: each StyleItem has current and fallback slots, and each slot
 * holds either a literal value or another item's id.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[Serializable]
public class ValueOrRef
{
    public string value;
    /// <summary>
    /// Bound to the JSON property "ref" when Newtonsoft.Json reads the payload.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("ref")]
    public string refID;
}

[Serializable]
public class StyleItem
{
    public string id;
    public string type;
    public ValueOrRef current;
    public ValueOrRef fallback;
}

public class AlretroLogo
{
    public string url;
    public bool active;
}

[Serializable]
public class AlretroStyle {
    public AlretroLogo logo;
    public List<StyleItem> flattenItems;
}
