/*
 * Connects two COM outgoing event interfaces to .NET delegates. For the first interface, each
 * handler added through the provider gets its own sink helper, which is advised on a connection
 * point obtained from a connection point container. The source then delivers callbacks to every
 * advised helper, and each helper passes on only the callbacks whose delegate field is set. The
 * provider keeps the helpers and their Advise cookies in a list, so a later remove can find the
 * matching helper by delegate equality and Unadvise it. The connection point is looked up on the
 * first add and released when the last helper is removed; the next add looks it up again.
 */
namespace GARRETRA {
  using System;
  using System.Collections;
  using System.Reflection;
  using System.Runtime.InteropServices;
  
  
  /// <summary>
  /// The provider's add methods each set one of the ten delegate fields on a fresh instance, so
  /// that instance passes on only one kind of callback and the other nine methods return without
  /// effect. ClassInterfaceType.None keeps COM from seeing a generated class interface, so the
  /// source reaches the helper only through the event interface it implements.
  /// </summary>
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
  public sealed class CIODSEvents_SinkHelper : CIODSEvents {
    /// <summary>
    /// The delegate fields are public so the provider can fill them after Advise. A null field
    /// means this helper ignores that callback.
    /// </summary>
    public CIODSEvents_HierarchyEventHandler m_HierarchyDelegate;
    
    public CIODSEvents_HierarchyCloseEventHandler m_HierarchyCloseDelegate;
    
    public CIODSEvents_DirectoryEventHandler m_DirectoryDelegate;
    
    public CIODSEvents_DirectoryCloseEventHandler m_DirectoryCloseDelegate;
    
    public CIODSEvents_HTMLFileOpenEventHandler m_HTMLFileOpenDelegate;
    
    public CIODSEvents_HTMLAnchorEventHandler m_HTMLAnchorDelegate;
    
    public CIODSEvents_HTMLFileCloseEventHandler m_HTMLFileCloseDelegate;
    
    public CIODSEvents_OutputEventHandler m_OutputDelegate;
    
    public CIODSEvents_HTMLTextEventHandler m_HTMLTextDelegate;
    
    public CIODSEvents_HTMLMarkEventHandler m_HTMLMarkDelegate;
    
    /// <summary>
    /// This holds the cookie returned by IConnectionPoint.Advise for this helper. The remove
    /// methods pass it to Unadvise, and it stays 0 until Advise succeeds.
    /// </summary>
    public int m_dwCookie;
    /// <summary>
    /// Level and label are passed through unchanged. With no delegate set, the call returns
    /// normally, so the COM source gets a success result rather than an error.
    /// </summary>
    public void Hierarchy(int level, string label) {
      if ((this.m_HierarchyDelegate != null)) {
        this.m_HierarchyDelegate(level, label);
        return;
      }
    }
    
    public void HierarchyClose(int level) {
      if ((this.m_HierarchyCloseDelegate != null)) {
        this.m_HierarchyCloseDelegate(level);
        return;
      }
    }
    
    /// <summary>
    /// The five arguments reach the delegate in the order they arrive. Only a helper created by the
    /// Directory add has this field set.
    /// </summary>
    public void Directory(int level, int number, int flags, string name, string label) {
      if ((this.m_DirectoryDelegate != null)) {
        this.m_DirectoryDelegate(level, number, flags, name, label);
        return;
      }
    }
    
    public void DirectoryClose(int level, int number) {
      if ((this.m_DirectoryCloseDelegate != null)) {
        this.m_DirectoryCloseDelegate(level, number);
        return;
      }
    }
    
    public void HTMLFileOpen(int fileType, string name, string path) {
      if ((this.m_HTMLFileOpenDelegate != null)) {
        this.m_HTMLFileOpenDelegate(fileType, name, path);
        return;
      }
    }
    
    public void HTMLAnchor(int level, int number, int flags, string name, string label) {
      if ((this.m_HTMLAnchorDelegate != null)) {
        this.m_HTMLAnchorDelegate(level, number, flags, name, label);
        return;
      }
    }
    
    public void HTMLFileClose(int fileType, string name, string path) {
      if ((this.m_HTMLFileCloseDelegate != null)) {
        this.m_HTMLFileCloseDelegate(fileType, name, path);
        return;
      }
    }
    
    /// <summary>
    /// Output passes a path as its last argument, after name and label, unlike the HTML file
    /// callbacks, which take name before path.
    /// </summary>
    public void Output(int level, int number, string name, string label, string path) {
      if ((this.m_OutputDelegate != null)) {
        this.m_OutputDelegate(level, number, name, label, path);
        return;
      }
    }
    
    public void HTMLText(string text) {
      if ((this.m_HTMLTextDelegate != null)) {
        this.m_HTMLTextDelegate(text);
        return;
      }
    }
    
    public void HTMLMark(string mark) {
      if ((this.m_HTMLMarkDelegate != null)) {
        this.m_HTMLMarkDelegate(mark);
        return;
      }
    }
    
    /// <summary>
    /// The constructor is internal, so only code in this assembly creates helpers. The explicit
    /// zero cookie and null delegates leave a new helper inert until the provider advises it and
    /// assigns a delegate.
    /// </summary>
    internal CIODSEvents_SinkHelper() {
      this.m_dwCookie = 0;
      this.m_HierarchyDelegate = null;
      this.m_HierarchyCloseDelegate = null;
      this.m_DirectoryDelegate = null;
      this.m_DirectoryCloseDelegate = null;
      this.m_HTMLFileOpenDelegate = null;
      this.m_HTMLAnchorDelegate = null;
      this.m_HTMLFileCloseDelegate = null;
      this.m_OutputDelegate = null;
      this.m_HTMLTextDelegate = null;
      this.m_HTMLMarkDelegate = null;
    }
  }
  
  internal sealed partial class CIODSEvents_EventProvider : CIODSEvents_Event, System.IDisposable {
    
    /// <summary>
    /// The constructor supplies this container, and the provider keeps it for its whole life. Init
    /// queries it again each time the connection point has been released.
    /// </summary>
    private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    
    /// <summary>
    /// This list holds every advised helper in the order they were added. It is null before the
    /// first add and again after the last helper is removed, and the remove methods treat null as
    /// nothing to remove.
    /// </summary>
    private System.Collections.ArrayList m_aEventSinkHelpers;
    
    /// <summary>
    /// A null value here is what makes the next add call Init.
    /// </summary>
    private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
    
    /// <summary>
    /// Init asks the container for the connection point of the event interface named by the ID
    /// below, then starts a new empty helper list. FindConnectionPoint reports failure as an
    /// exception, so in that case the field stays null and the calling add fails before it creates
    /// a helper.
    /// </summary>
    private void Init() {
      System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
      // FindConnectionPoint picks the connection point by this interface ID, and every helper
      // advised on that point must implement that outgoing interface.
      System.Guid tempRiid = new System.Guid(new byte[] {
              218,
              30,
              139,
              80,
              134,
              14,
              209,
              17,
              159,
              110,
              0,
              160,
              36,
              187,
              133,
              163});
      this.m_ConnectionPointContainer.FindConnectionPoint(ref tempRiid, out tempConnectionPoint);
      this.m_ConnectionPoint = tempConnectionPoint;
      this.m_aEventSinkHelpers = new System.Collections.ArrayList();
    }
    
    /// <summary>
    /// Each call registers one handler by advising a brand-new helper, so adding the same delegate
    /// twice gives two helpers, two cookies and two calls per event. The monitor lock covers Init,
    /// Advise and the list append, so two adds at once cannot both run Init or interleave their
    /// list updates. The finally block releases the lock even when Init or Advise throws.
    /// </summary>
    public void add_Hierarchy(CIODSEvents_HierarchyEventHandler handler) {
      CIODSEvents_SinkHelper sinkHelper;
      int dwCookie;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_ConnectionPoint == null)) {
          this.Init();
        }
        sinkHelper = new CIODSEvents_SinkHelper();
        dwCookie = 0;
        // Advise runs before the helper goes into the list, so a failed Advise leaves nothing to
        // Unadvise later. The delegate is assigned only after Advise, so an event raised between
        // the two steps reaches a helper whose fields are all null and is dropped.
        this.m_ConnectionPoint.Advise(sinkHelper, out dwCookie);
        sinkHelper.m_dwCookie = dwCookie;
        sinkHelper.m_HierarchyDelegate = handler;
        this.m_aEventSinkHelpers.Add(sinkHelper);
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// The method scans the list for the first helper whose Hierarchy delegate equals the handler
    /// under delegate equality (same target and method). Helpers created by the other add methods
    /// have a null Hierarchy field and are skipped, even if they hold an equal delegate. A handler
    /// that was never added, or a call after the list was set to null, changes nothing.
    /// </summary>
    public void remove_Hierarchy(CIODSEvents_HierarchyEventHandler handler) {
      int len;
      int i;
      CIODSEvents_SinkHelper sinkHelper;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_aEventSinkHelpers != null)) {
          len = this.m_aEventSinkHelpers.Count;
          i = 0;
          if ((0 < len)) {
            do {
              sinkHelper = ((CIODSEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
              // For example, with three helpers where index 1 matches: RemoveAt(1) leaves two,
              // that helper's cookie is unadvised, and the loop breaks because len was 3. The
              // index shift from RemoveAt is therefore never read.
              if (((sinkHelper.m_HierarchyDelegate != null) 
                          && sinkHelper.m_HierarchyDelegate.Equals(handler))) {
                this.m_aEventSinkHelpers.RemoveAt(i);
                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                // len is the count from before the removal, so len of 1 means the list has just
                // become empty. Only in that case is the connection point released and both fields
                // reset, which sends the next add back through Init.
                if ((len > 1)) {
                  break;
                }
                // IsComObject guards the call because ReleaseComObject accepts only runtime
                // callable wrappers and throws for a plain managed object.
                if (System.Runtime.InteropServices.Marshal.IsComObject(this.m_ConnectionPoint))
                  System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
              }
              // In the single-helper case execution reaches this line after the reset. i becomes
              // 1, which equals len, so the loop ends without touching the list that is now null.
              i = (i + 1);
            }
            while ((i < len));
          }
        }
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// This follows the same registration path as the Hierarchy add but stores the handler in the
    /// HierarchyClose field. The helper and its cookie stay in the list until a matching remove
    /// runs, so a handler that is never removed stays advised.
    /// </summary>
    public void add_HierarchyClose(CIODSEvents_HierarchyCloseEventHandler handler) {
      CIODSEvents_SinkHelper sinkHelper;
      int dwCookie;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_ConnectionPoint == null)) {
          this.Init();
        }
        sinkHelper = new CIODSEvents_SinkHelper();
        dwCookie = 0;
        this.m_ConnectionPoint.Advise(sinkHelper, out dwCookie);
        sinkHelper.m_dwCookie = dwCookie;
        sinkHelper.m_HierarchyCloseDelegate = handler;
        this.m_aEventSinkHelpers.Add(sinkHelper);
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// Only helpers created by the HierarchyClose add can match. Removal stops after the first
    /// match, so a delegate added twice needs two removes.
    /// </summary>
    public void remove_HierarchyClose(CIODSEvents_HierarchyCloseEventHandler handler) {
      int len;
      int i;
      CIODSEvents_SinkHelper sinkHelper;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_aEventSinkHelpers != null)) {
          len = this.m_aEventSinkHelpers.Count;
          i = 0;
          if ((0 < len)) {
            do {
              sinkHelper = ((CIODSEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
              if (((sinkHelper.m_HierarchyCloseDelegate != null) 
                          && sinkHelper.m_HierarchyCloseDelegate.Equals(handler))) {
                this.m_aEventSinkHelpers.RemoveAt(i);
                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                if ((len > 1)) {
                  break;
                }
                if (System.Runtime.InteropServices.Marshal.IsComObject(this.m_ConnectionPoint))
                  System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
              }
              i = (i + 1);
            }
            while ((i < len));
          }
        }
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// Each add puts exactly one helper in the list, so the list count equals the number of live
    /// registrations across all ten events. The remove methods compare that count with one to
    /// decide whether to release the connection point.
    /// </summary>
    public void add_Directory(CIODSEvents_DirectoryEventHandler handler) {
      CIODSEvents_SinkHelper sinkHelper;
      int dwCookie;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_ConnectionPoint == null)) {
          this.Init();
        }
        sinkHelper = new CIODSEvents_SinkHelper();
        dwCookie = 0;
        this.m_ConnectionPoint.Advise(sinkHelper, out dwCookie);
        sinkHelper.m_dwCookie = dwCookie;
        sinkHelper.m_DirectoryDelegate = handler;
        this.m_aEventSinkHelpers.Add(sinkHelper);
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// For example, after adding hierarchy handler H and then directory handler D, the list is [H,
    /// D]. Removing D skips index 0 because its Directory field is null, matches at index 1 with
    /// len 2, unadvises it and breaks. A later remove of H then sees len 1, unadvises H and
    /// releases the connection point.
    /// </summary>
    public void remove_Directory(CIODSEvents_DirectoryEventHandler handler) {
      int len;
      int i;
      CIODSEvents_SinkHelper sinkHelper;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_aEventSinkHelpers != null)) {
          len = this.m_aEventSinkHelpers.Count;
          i = 0;
          if ((0 < len)) {
            do {
              sinkHelper = ((CIODSEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
              if (((sinkHelper.m_DirectoryDelegate != null) 
                          && sinkHelper.m_DirectoryDelegate.Equals(handler))) {
                this.m_aEventSinkHelpers.RemoveAt(i);
                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                if ((len > 1)) {
                  break;
                }
                if (System.Runtime.InteropServices.Marshal.IsComObject(this.m_ConnectionPoint))
                  System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
              }
              i = (i + 1);
            }
            while ((i < len));
          }
        }
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// Init is reached only while the connection point is null, that is, before the first add or
    /// after the last remove. Otherwise the existing connection point and list are reused.
    /// </summary>
    public void add_DirectoryClose(CIODSEvents_DirectoryCloseEventHandler handler) {
      CIODSEvents_SinkHelper sinkHelper;
      int dwCookie;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_ConnectionPoint == null)) {
          this.Init();
        }
        sinkHelper = new CIODSEvents_SinkHelper();
        dwCookie = 0;
        this.m_ConnectionPoint.Advise(sinkHelper, out dwCookie);
        sinkHelper.m_dwCookie = dwCookie;
        sinkHelper.m_DirectoryCloseDelegate = handler;
        this.m_aEventSinkHelpers.Add(sinkHelper);
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// A null handler never matches. The comparison runs only on helpers whose field is non-null,
    /// and a delegate's Equals returns false for null, so such a call leaves the list unchanged.
    /// </summary>
    public void remove_DirectoryClose(CIODSEvents_DirectoryCloseEventHandler handler) {
      int len;
      int i;
      CIODSEvents_SinkHelper sinkHelper;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_aEventSinkHelpers != null)) {
          len = this.m_aEventSinkHelpers.Count;
          i = 0;
          if ((0 < len)) {
            do {
              sinkHelper = ((CIODSEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
              if (((sinkHelper.m_DirectoryCloseDelegate != null) 
                          && sinkHelper.m_DirectoryCloseDelegate.Equals(handler))) {
                this.m_aEventSinkHelpers.RemoveAt(i);
                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                if ((len > 1)) {
                  break;
                }
                if (System.Runtime.InteropServices.Marshal.IsComObject(this.m_ConnectionPoint))
                  System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
              }
              i = (i + 1);
            }
            while ((i < len));
          }
        }
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// The lock object is the provider itself, so any other code that locks on this provider also
    /// blocks these adds and removes until it releases the lock.
    /// </summary>
    public void add_HTMLFileOpen(CIODSEvents_HTMLFileOpenEventHandler handler) {
      CIODSEvents_SinkHelper sinkHelper;
      int dwCookie;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_ConnectionPoint == null)) {
          this.Init();
        }
        sinkHelper = new CIODSEvents_SinkHelper();
        dwCookie = 0;
        this.m_ConnectionPoint.Advise(sinkHelper, out dwCookie);
        sinkHelper.m_dwCookie = dwCookie;
        sinkHelper.m_HTMLFileOpenDelegate = handler;
        this.m_aEventSinkHelpers.Add(sinkHelper);
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// Matching is by delegate value, not by reference. A new delegate built from the same method
    /// and target as the added one removes that helper.
    /// </summary>
    public void remove_HTMLFileOpen(CIODSEvents_HTMLFileOpenEventHandler handler) {
      int len;
      int i;
      CIODSEvents_SinkHelper sinkHelper;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_aEventSinkHelpers != null)) {
          len = this.m_aEventSinkHelpers.Count;
          i = 0;
          if ((0 < len)) {
            do {
              sinkHelper = ((CIODSEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
              if (((sinkHelper.m_HTMLFileOpenDelegate != null) 
                          && sinkHelper.m_HTMLFileOpenDelegate.Equals(handler))) {
                this.m_aEventSinkHelpers.RemoveAt(i);
                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                if ((len > 1)) {
                  break;
                }
                if (System.Runtime.InteropServices.Marshal.IsComObject(this.m_ConnectionPoint))
                  System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
              }
              i = (i + 1);
            }
            while ((i < len));
          }
        }
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// If Init or Advise throws, the exception reaches the caller after the finally block releases
    /// the lock, and nothing is added to the list.
    /// </summary>
    public void add_HTMLAnchor(CIODSEvents_HTMLAnchorEventHandler handler) {
      CIODSEvents_SinkHelper sinkHelper;
      int dwCookie;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_ConnectionPoint == null)) {
          this.Init();
        }
        sinkHelper = new CIODSEvents_SinkHelper();
        dwCookie = 0;
        this.m_ConnectionPoint.Advise(sinkHelper, out dwCookie);
        sinkHelper.m_dwCookie = dwCookie;
        sinkHelper.m_HTMLAnchorDelegate = handler;
        this.m_aEventSinkHelpers.Add(sinkHelper);
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// The cookie stored at add time is the only link Unadvise needs back to the source. The
    /// removed helper keeps its delegate field, but once it is unadvised and dropped from the list
    /// the provider no longer tracks it.
    /// </summary>
    public void remove_HTMLAnchor(CIODSEvents_HTMLAnchorEventHandler handler) {
      int len;
      int i;
      CIODSEvents_SinkHelper sinkHelper;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_aEventSinkHelpers != null)) {
          len = this.m_aEventSinkHelpers.Count;
          i = 0;
          if ((0 < len)) {
            do {
              sinkHelper = ((CIODSEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
              if (((sinkHelper.m_HTMLAnchorDelegate != null) 
                          && sinkHelper.m_HTMLAnchorDelegate.Equals(handler))) {
                this.m_aEventSinkHelpers.RemoveAt(i);
                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                if ((len > 1)) {
                  break;
                }
                if (System.Runtime.InteropServices.Marshal.IsComObject(this.m_ConnectionPoint))
                  System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
              }
              i = (i + 1);
            }
            while ((i < len));
          }
        }
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// This follows the same path as the HTMLFileOpen add but stores the handler in the close
    /// field. Open and close handlers therefore get separate helpers and separate cookies, even
    /// when one delegate is used for both.
    /// </summary>
    public void add_HTMLFileClose(CIODSEvents_HTMLFileCloseEventHandler handler) {
      CIODSEvents_SinkHelper sinkHelper;
      int dwCookie;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_ConnectionPoint == null)) {
          this.Init();
        }
        sinkHelper = new CIODSEvents_SinkHelper();
        dwCookie = 0;
        this.m_ConnectionPoint.Advise(sinkHelper, out dwCookie);
        sinkHelper.m_dwCookie = dwCookie;
        sinkHelper.m_HTMLFileCloseDelegate = handler;
        this.m_aEventSinkHelpers.Add(sinkHelper);
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// Removing a close handler leaves any open handler that uses the same delegate in place,
    /// because each remove method compares only its own field.
    /// </summary>
    public void remove_HTMLFileClose(CIODSEvents_HTMLFileCloseEventHandler handler) {
      int len;
      int i;
      CIODSEvents_SinkHelper sinkHelper;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_aEventSinkHelpers != null)) {
          len = this.m_aEventSinkHelpers.Count;
          i = 0;
          if ((0 < len)) {
            do {
              sinkHelper = ((CIODSEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
              if (((sinkHelper.m_HTMLFileCloseDelegate != null) 
                          && sinkHelper.m_HTMLFileCloseDelegate.Equals(handler))) {
                this.m_aEventSinkHelpers.RemoveAt(i);
                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                if ((len > 1)) {
                  break;
                }
                if (System.Runtime.InteropServices.Marshal.IsComObject(this.m_ConnectionPoint))
                  System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
              }
              i = (i + 1);
            }
            while ((i < len));
          }
        }
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// The Output handler gets its own helper and connection like every other event. One source
    /// callback therefore runs once for each Output handler added.
    /// </summary>
    public void add_Output(CIODSEvents_OutputEventHandler handler) {
      CIODSEvents_SinkHelper sinkHelper;
      int dwCookie;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_ConnectionPoint == null)) {
          this.Init();
        }
        sinkHelper = new CIODSEvents_SinkHelper();
        dwCookie = 0;
        this.m_ConnectionPoint.Advise(sinkHelper, out dwCookie);
        sinkHelper.m_dwCookie = dwCookie;
        sinkHelper.m_OutputDelegate = handler;
        this.m_aEventSinkHelpers.Add(sinkHelper);
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// When this removal empties the list, the connection point is released even if it was first
    /// obtained by an add for another event, because all events share one connection point and
    /// list.
    /// </summary>
    public void remove_Output(CIODSEvents_OutputEventHandler handler) {
      int len;
      int i;
      CIODSEvents_SinkHelper sinkHelper;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_aEventSinkHelpers != null)) {
          len = this.m_aEventSinkHelpers.Count;
          i = 0;
          if ((0 < len)) {
            do {
              sinkHelper = ((CIODSEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
              if (((sinkHelper.m_OutputDelegate != null) 
                          && sinkHelper.m_OutputDelegate.Equals(handler))) {
                this.m_aEventSinkHelpers.RemoveAt(i);
                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                if ((len > 1)) {
                  break;
                }
                if (System.Runtime.InteropServices.Marshal.IsComObject(this.m_ConnectionPoint))
                  System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
              }
              i = (i + 1);
            }
            while ((i < len));
          }
        }
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// HTMLText handlers receive a single string per call. Registering one follows the common path
    /// of Init on first use, Advise, then storing the cookie and delegate.
    /// </summary>
    public void add_HTMLText(CIODSEvents_HTMLTextEventHandler handler) {
      CIODSEvents_SinkHelper sinkHelper;
      int dwCookie;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_ConnectionPoint == null)) {
          this.Init();
        }
        sinkHelper = new CIODSEvents_SinkHelper();
        dwCookie = 0;
        this.m_ConnectionPoint.Advise(sinkHelper, out dwCookie);
        sinkHelper.m_dwCookie = dwCookie;
        sinkHelper.m_HTMLTextDelegate = handler;
        this.m_aEventSinkHelpers.Add(sinkHelper);
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// When the matching helper is the last one in the list, the provider returns to its initial
    /// state, with no connection point and no list.
    /// </summary>
    public void remove_HTMLText(CIODSEvents_HTMLTextEventHandler handler) {
      int len;
      int i;
      CIODSEvents_SinkHelper sinkHelper;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_aEventSinkHelpers != null)) {
          len = this.m_aEventSinkHelpers.Count;
          i = 0;
          if ((0 < len)) {
            do {
              sinkHelper = ((CIODSEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
              if (((sinkHelper.m_HTMLTextDelegate != null) 
                          && sinkHelper.m_HTMLTextDelegate.Equals(handler))) {
                this.m_aEventSinkHelpers.RemoveAt(i);
                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                if ((len > 1)) {
                  break;
                }
                if (System.Runtime.InteropServices.Marshal.IsComObject(this.m_ConnectionPoint))
                  System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
              }
              i = (i + 1);
            }
            while ((i < len));
          }
        }
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// This is the last of the ten add methods. Like the others, it holds the provider's lock from
    /// the null check through the list append.
    /// </summary>
    public void add_HTMLMark(CIODSEvents_HTMLMarkEventHandler handler) {
      CIODSEvents_SinkHelper sinkHelper;
      int dwCookie;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_ConnectionPoint == null)) {
          this.Init();
        }
        sinkHelper = new CIODSEvents_SinkHelper();
        dwCookie = 0;
        this.m_ConnectionPoint.Advise(sinkHelper, out dwCookie);
        sinkHelper.m_dwCookie = dwCookie;
        sinkHelper.m_HTMLMarkDelegate = handler;
        this.m_aEventSinkHelpers.Add(sinkHelper);
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// If the list holds helpers but none was created by the HTMLMark add, the loop runs to len
    /// without a match and nothing changes.
    /// </summary>
    public void remove_HTMLMark(CIODSEvents_HTMLMarkEventHandler handler) {
      int len;
      int i;
      CIODSEvents_SinkHelper sinkHelper;
      System.Threading.Monitor.Enter(this);
      try {
        if ((this.m_aEventSinkHelpers != null)) {
          len = this.m_aEventSinkHelpers.Count;
          i = 0;
          if ((0 < len)) {
            do {
              sinkHelper = ((CIODSEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
              if (((sinkHelper.m_HTMLMarkDelegate != null) 
                          && sinkHelper.m_HTMLMarkDelegate.Equals(handler))) {
                this.m_aEventSinkHelpers.RemoveAt(i);
                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                if ((len > 1)) {
                  break;
                }
                if (System.Runtime.InteropServices.Marshal.IsComObject(this.m_ConnectionPoint))
                  System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
              }
              i = (i + 1);
            }
            while ((i < len));
          }
        }
      }
      finally {
        System.Threading.Monitor.Exit(this);
      }
    }
    
    /// <summary>
    /// The container is cast to IConnectionPointContainer at once, so an object without that
    /// interface fails here with InvalidCastException rather than at the first add. The connection
    /// point itself is looked up only by the first add.
    /// </summary>
    public CIODSEvents_EventProvider(object container) {
      this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
    }
    
    /// <summary>
    /// Finalize is protected, so it is reached here through reflection on the method declared by
    /// Object and invoked on this instance. SuppressFinalize then keeps the runtime from finalizing
    /// the provider again.
    /// </summary>
    public void Dispose() {
      typeof(object).GetMethod("Finalize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, null);
      System.GC.SuppressFinalize(this);
    }
  }
  
  /// <summary>
  ///Sink helper implementation
  /// </summary>
  [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public sealed class CIODSFileEvents_SinkHelper : CIODSFileEvents {
    /// <summary>
    /// This helper uses the same pattern as the first one, for a second event interface with six
    /// callbacks. Each method passes its arguments to the delegate when one is set and otherwise
    /// returns without effect.
    /// </summary>
    public CIODSFileEvents_FileOpenEventHandler m_FileOpenDelegate;
    
    public CIODSFileEvents_FileCloseEventHandler m_FileCloseDelegate;
    
    public CIODSFileEvents_DirectoryBeginEventHandler m_DirectoryBeginDelegate;
    
    public CIODSFileEvents_DirectoryEndEventHandler m_DirectoryEndDelegate;
    
    public CIODSFileEvents_OutputElementEventHandler m_OutputElementDelegate;
    
    public CIODSFileEvents_AnchorElementEventHandler m_AnchorElementDelegate;
    
    /// <summary>
    /// This holds the Advise cookie for this helper and starts at 0, as in the first helper.
    /// </summary>
    public int m_dwCookie;
    /// <summary>
    /// fileType arrives as a 16-bit short and is passed through unchanged together with name, path
    /// and label.
    /// </summary>
    public void FileOpen(string name, string path, short fileType, string label) {
      if ((this.m_FileOpenDelegate != null)) {
        this.m_FileOpenDelegate(name, path, fileType, label);
        return;
      }
    }
    
    public void FileClose(string name, string path, short fileType, string label) {
      if ((this.m_FileCloseDelegate != null)) {
        this.m_FileCloseDelegate(name, path, fileType, label);
        return;
      }
    }
    
    /// <summary>
    /// DirectoryBegin receives level, number, name and label, while DirectoryEnd receives only
    /// level, so a handler pairs the two through the level value.
    /// </summary>
    public void DirectoryBegin(int level, int number, string name, string label) {
      if ((this.m_DirectoryBeginDelegate != null)) {
        this.m_DirectoryBeginDelegate(level, number, name, label);
        return;
      }
    }
    
    public void DirectoryEnd(int level) {
      if ((this.m_DirectoryEndDelegate != null)) {
        this.m_DirectoryEndDelegate(level);
        return;
      }
    }
    
    /// <summary>
    /// elementType is also a short. The arguments reach the delegate in the same order they arrive,
    /// with path last.
    /// </summary>
    public void OutputElement(int level, string name, string label, short elementType, string path) {
      if ((this.m_OutputElementDelegate != null)) {
        this.m_OutputElementDelegate(level, name, label, elementType, path);
        return;
      }
    }
    
    /// <summary>
    /// AnchorElement puts name and label before level, an order different from the other callbacks,
    /// and the delegate receives them exactly in that order.
    /// </summary>
    public void AnchorElement(string name, string label, int level, string path, string anchor) {
      if ((this.m_AnchorElementDelegate != null)) {
        this.m_AnchorElementDelegate(name, label, level, path, anchor);
        return;
      }
    }
    
    /// <summary>
    /// The constructor starts with a zero cookie and all six delegates null, so a new helper does
    /// nothing until a delegate is assigned.
    /// </summary>
    internal CIODSFileEvents_SinkHelper() {
      this.m_dwCookie = 0;
      this.m_FileOpenDelegate = null;
      this.m_FileCloseDelegate = null;
      this.m_DirectoryBeginDelegate = null;
      this.m_DirectoryEndDelegate = null;
      this.m_OutputElementDelegate = null;
      this.m_AnchorElementDelegate = null;
    }
  }
}
