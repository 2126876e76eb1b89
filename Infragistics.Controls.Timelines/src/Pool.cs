using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Infragistics.Controls.Timelines
{
    /// <summary>
    /// Stores the EventEntry objects. It will determine if an entry needs to be discarded at the end of it's cycle.
    /// </summary>
    internal class Pool
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Pool"/> class.
        /// </summary>
        /// 
        public Pool()
        {
            this.ActiveEntries = new Dictionary<object, EventEntry>();
            this.UsedSeriesItems = new List<object>();
            this.UsedPreviewAxisitems = new List<object>();
        }

        #region Private Members
        private List<object> _usedSeriesItems;
        private List<object> _usedPreviewAxisitems;
        private Dictionary<object, EventEntry> _activeEntries;
        #endregion Private Members

        #region Properties
        #region Internal Properties
        private List<object> UsedSeriesItems
        {
            get { return _usedSeriesItems; }
            set { _usedSeriesItems = value; }
        }
        
        private List<object> UsedPreviewAxisitems
        {
            get { return _usedPreviewAxisitems; }
            set { _usedPreviewAxisitems = value; }
        }

        private Dictionary<object, EventEntry> ActiveEntries
        {
            get { return _activeEntries; }
            set { _activeEntries = value; }
        }
        #endregion Internal Properties

        #region Public Methods
        /// <summary>
        /// Retrieves an EventEntry from the AMC.
        /// </summary>
        /// <param name="item">The item to retrieve in the pool.</param>
        /// <returns>The EventEntry to retrieve from the pool.</returns>
        /// <remarks>If the entry cannot be found in the AMC, return null.</remarks>
        public EventEntry GetEntry(object item)
        {
            if (this.ActiveEntries.ContainsKey(item))
                return this.ActiveEntries[item];
            return null;
        }
        
        /// <summary>
        /// Duplicate adds are ignored: an existing entry for the item is kept, not replaced.
        /// </summary>
        public void AddSeriesEntry(object item, EventEntry entry)
        {            
            if (!this.ActiveEntries.ContainsKey(item))
                this.ActiveEntries.Add(item, entry);
            if (!this.UsedSeriesItems.Contains(item))
                this.UsedSeriesItems.Add(item);            
        }
        
        public void AddPreviewAxisEntry(object item, EventEntry entry)
        {            
            if (!this.ActiveEntries.ContainsKey(item))
                this.ActiveEntries.Add(item, entry);
            if (!this.UsedPreviewAxisitems.Contains(item))
                this.UsedPreviewAxisitems.Add(item);            
        }

        /// <summary>
        /// Removes the EventEntry from the AMC with the matching SeriesItem.
        /// </summary>
        /// <param name="item">The item of the event entry to remove from the pool.</param>
        public void RemoveEntry(object item)
        {
            if (this.ActiveEntries.ContainsKey(item))
                this.ActiveEntries.Remove(item);
            if (this.UsedSeriesItems.Contains(item))
                this.UsedSeriesItems.Remove(item);
            if (this.UsedPreviewAxisitems.Contains(item))
                this.UsedPreviewAxisitems.Remove(item);
        }
        
        public void ClearUsedSeriesItems()
        {
            this.UsedSeriesItems.Clear();
        }
        
        public void ClearUsedPreviewAxisitems()
        {
            this.UsedPreviewAxisitems.Clear();
        }

        /// <summary>
        /// Removes all of the pool items not marked as used.  Implementing class determines how the pool identifies items, 
        /// so the implementing class should maintain a reference to the items it passed to the pool.
        /// </summary>
        public void RemoveUnused()
        {
            Dictionary<object, EventEntry> newEntries = new Dictionary<object, EventEntry>();
            foreach (object item in this.UsedSeriesItems)
            {
                newEntries.Add(item, this.ActiveEntries[item]);
            }
            foreach (object item in this.UsedPreviewAxisitems)
            {
                if (!newEntries.ContainsKey(item))
                    newEntries.Add(item, this.ActiveEntries[item]);
            }
            this.ActiveEntries = newEntries;
        }

        /// <summary>
        /// Clears the lists of used items in the pool.
        /// </summary>
        public void Clear()
        {
            this.UsedSeriesItems.Clear();
            this.UsedPreviewAxisitems.Clear();
        }
        #endregion Public Methods        
        #endregion Properties
    }
}
