using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;

namespace Infragistics.Controls.Maps {
  /// <summary>
  /// Represents a collection of <see cref="MapElement"/> objects.
  /// </summary>
  public class MapElementCollection : ObservableCollection<MapElement> {

    /// <summary>
    /// The layer that owns the collection: added elements get it as their parent and are drawn,
    /// removed ones are taken off the map.
    /// </summary>
    internal MapLayer Owner { get; set; }

    protected override void InsertItem(int index, MapElement item) {
      base.InsertItem(index, item);
      if (Owner != null) Owner.Attach(item);
    }

    protected override void SetItem(int index, MapElement item) {
      MapElement old = this[index];
      base.SetItem(index, item);
      if (Owner != null) { Owner.Detach(old); Owner.Attach(item); }
    }

    protected override void RemoveItem(int index) {
      MapElement old = this[index];
      base.RemoveItem(index);
      if (Owner != null) Owner.Detach(old);
    }

    protected override void ClearItems() {
      List<MapElement> old = new List<MapElement>(this);
      base.ClearItems();
      if (Owner != null) foreach (MapElement item in old) Owner.Detach(item);
    }

    /// <summary>
    /// Enumerates all elements that have a property named <paramref name="name"/>, and for which the property matches the given expression.
    /// </summary>
    public IEnumerable<MapElement> this[string name, string pattern] {
      // Matches when the property's ToString() equals pattern exactly. Elements whose property is
      // missing or null are skipped.
      get { return FindElement(name, pattern); }
    }

    /// <summary>
    /// Enumerates all elements that have a name matching <paramref name="pattern" />.
    /// </summary>
    public IEnumerable<MapElement> this[string pattern] {
      // Shorthand for matching against the element's "Name" property.
      get { return FindElement("Name", pattern); }
    }

    /// <summary>
    /// Enumerates all elements that contain <paramref name="pt"/>.
    /// </summary>
    /// <seealso cref="MapElement.Contains" />
    public IEnumerable<MapElement> this[Point pt] {
      get { return FindElement(pt); }
    }

    /// <summary>
    /// Enumerates all elements that have a property named <paramref name="name"/>, and for which the property matches the given expression.
    /// </summary>
    public IEnumerable<MapElement> this[string name, Regex pattern] {
      // Uses a regex search, so an unanchored pattern also matches part of a value.
      get { return FindElement(name, pattern); }
    }

    /// <summary>
    /// Enumerates all elements that have a name matching <paramref name="pattern"/>.
    /// </summary>
    public IEnumerable<MapElement> this[Regex pattern] {
      get { return FindElement("Name", pattern); }
    }

    /// <summary>
    /// Enumerates all elements that have a property named <paramref name="name"/>, and for which the property matches the given expression.
    /// </summary>
    /// <param name="name">The name of the property to test.</param>
    /// <param name="pattern">The regular expression to match against.</param>
    public IEnumerable<MapElement> FindElement(string name, Regex pattern) {
      // A null name or pattern yields an empty sequence rather than throwing. The filter is lazy,
      // so it runs at enumeration time, and changing the collection during enumeration throws.
      if (name == null || pattern == null) yield break;

      foreach (MapElement element in this) {

        object value = element.GetProperty(name);
        // Values are compared in their ToString() form, so non-string properties match by their
        // text.
        string id = value != null ? value.ToString() : null;

        if (id != null && pattern.IsMatch(id)) {
          yield return element;
        }
      }
    }

    /// <summary>
    /// Enumerates all elements that have a property named <paramref name="name"/>, and for which the property matches the given expression.
    /// </summary>
    /// <param name="name">The name of the property to test.</param>
    /// <param name="pattern">The regular expression to match against.</param>
    public IEnumerable<MapElement> FindElement(string name, string pattern) {
      if (name == null || pattern == null) yield break;

      foreach (MapElement element in this) {

        object value = element.GetProperty(name);
        string id = value != null ? value.ToString() : null;

        // Ordinal, case-sensitive equality, despite the parameter name; e.g. "Ohio" does not match
        // "ohio" or "Ohio River".
        if (pattern.Equals(id)) {
          yield return element;
        }
      }
    }

    /// <summary>
    /// Enumerates all elements that contain the point <paramref name="pt"/>.
    /// </summary>
    /// <param name="pt">The point to test.</param>
    /// <returns>An enumeration of elements.</returns>
    /// <seealso cref="MapElement.Contains" />
    public IEnumerable<MapElement> FindElement(Point pt) {
      foreach (MapElement element in this) {
        // More than one element can contain the same point, so every hit is returned.
        if (element.Contains(pt)) {
          yield return element;
        }
      }
    }
  }
}
