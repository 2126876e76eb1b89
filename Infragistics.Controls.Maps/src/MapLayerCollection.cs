using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;

namespace Infragistics.Controls.Maps {
    /// <summary>
    /// Represents a collection of <see cref="MapLayer"/> objects.
    /// </summary>
    public class MapLayerCollection : ObservableCollection<MapLayer> {

    /// <summary>
    /// The map that owns the collection: added layers get it as their map and parent, removed
    /// ones are taken off it.
    /// </summary>
    internal XamMap Owner { get; set; }

    protected override void InsertItem(int index, MapLayer item) {
      base.InsertItem(index, item);
      if (Owner != null) Owner.Attach(item);
    }

    protected override void SetItem(int index, MapLayer item) {
      MapLayer old = this[index];
      base.SetItem(index, item);
      if (Owner != null) { Owner.Detach(old); Owner.Attach(item); }
    }

    protected override void RemoveItem(int index) {
      MapLayer old = this[index];
      base.RemoveItem(index);
      if (Owner != null) Owner.Detach(old);
    }

    protected override void ClearItems() {
      List<MapLayer> old = new List<MapLayer>(this);
      base.ClearItems();
      if (Owner != null) foreach (MapLayer item in old) Owner.Detach(item);
    }

    /// <summary>
    /// Gets the layer with the specified name, or null if not found.
    /// </summary>
    public MapLayer this[string name] {
      get {
        foreach (MapLayer layer in this) {
          // A null name finds the first layer whose LayerName is also null. Only the first match
          // is returned, even if names repeat.
          if ((name == null && layer.LayerName == null) || (name != null && name.Equals(layer.LayerName))) {
            return layer;
          }
        }
        return null;
      }
    }

    /// <summary>
    /// Enumerates all layers that have matching name.
    /// </summary>
    /// <param name="name">The name to match against. This must not be null.</param>
    public IEnumerable<MapLayer> FindName(string name) {
      // Unlike the indexer, a null name yields nothing here, and every duplicate-named layer is
      // returned.
      if (name != null) {
        foreach (MapLayer layer in this) {
          if (name.Equals(layer.LayerName)) {
            yield return layer;
          }
        }
      }
    }

    /// <summary>
    /// Enumerates all layers that have names matching the given expression
    /// </summary>
    public IEnumerable<MapLayer> FindName(Regex pattern) {
      if (pattern != null) {
        foreach (MapLayer layer in this) {
          // Layers with a null LayerName are skipped before matching.
          if (layer.LayerName != null && pattern.IsMatch(layer.LayerName)) {
            yield return layer;
          }
        }
      }
    }
  }
}
