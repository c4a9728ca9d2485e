/*
 * Resolves colors from a flat list of style items. Each item's current and fallback slots hold
 * either a value or another item's id, and references are followed until a value turns up.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[Serializable]
public class StyleSettings {

  public List<StyleItem> styleItems;

  public StyleSettings()
  {
    this.styleItems = new List<StyleItem>();
  }

  public Color? GetColor(string jigID, string itemID)
  {
    // Ids take the form jigID-itemID; for example, jig "quiz" and item "title" look up
    // "quiz-title".
    var styleItem = styleItems.Find(item => item.id ==  jigID + "-" + itemID);

    if(styleItem == null)
      return null;

    var styleItemValue = GetStyleItemValue(styleItem);

    if(styleItemValue == null || styleItemValue=="")
      return null;

    if (ColorUtility.TryParseHtmlString(styleItemValue, out Color newColour))
      return newColour;

    else
      return null;
  }

  private string GetStyleItemValue(StyleItem item)
  {
    // Caps the walk at 100 steps, so a reference cycle ends with null.
    int watchdog = 100;
    int watchdogCounter = 0;
    string value = null;
    StyleItem current = item;

    while (value == null && watchdogCounter < watchdog && current != null) {
      if (current.current != null && current.current.value != null)
      {
        value = current.current.value;
      }
      else if (current.current != null && current.current.refID != null)
      {
        // Following a current ref replaces the item, so the original item's fallback is never
        // consulted; a ref with no match ends the walk with null.
        current = styleItems.Find(styleItem => styleItem.id == current.current.refID);
      }
      else if (current.fallback != null && current.fallback.value != null)
      {
        value = current.fallback.value;
      }
      else if (current.fallback != null && current.fallback.refID != null)
      {
        current = styleItems.Find(styleItem => styleItem.id == current.fallback.refID);
      }
      else
      {
        current = null;
      }

      watchdogCounter++;
    }
    return value;
  }
}
