/*
 * Connects four COM member-change events (create, delete, rename, replace) to .NET delegates. The
 * provider finds the connection point from the stored container on the first add_ call. Each add_
 * advises a new sink helper holding only its one handler and keeps the helper with its Advise
 * cookie. Callbacks from the source reach the helper, which forwards its arguments to the stored
 * delegate. Each remove_ unadvises the first matching helper and releases the connection point
 * once none remain, all under a lock on the provider.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace GARRETRA
{
    /// <summary>
    /// Sink passed to Advise. Only the delegate matching its add_ method is set, so calls for the
    /// other three events are ignored.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class CILibrefEvents_SinkHelper : CILibrefEvents
    {
        public CILibrefEvents_MemberCreateEventHandler m_MemberCreateDelegate;

        public CILibrefEvents_MemberDeleteEventHandler m_MemberDeleteDelegate;

        /// <summary>
        /// MemberRename is the only one of these events with four arguments: the old path and name,
        /// then the new path and name.
        /// </summary>
        public CILibrefEvents_MemberRenameEventHandler m_MemberRenameDelegate;

        public CILibrefEvents_MemberReplaceEventHandler m_MemberReplaceDelegate;

        /// <summary>
        /// Cookie from Advise, used by remove_ to Unadvise exactly this helper.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Passes the path and name through unchanged. A null delegate turns the call into a no-op.
        /// </summary>
        public void MemberCreate(string path, string name)
        {
            if (m_MemberCreateDelegate != null)
            {
                m_MemberCreateDelegate(path, name);
            }
        }

        public void MemberDelete(string path, string name)
        {
            if (m_MemberDeleteDelegate != null)
            {
                m_MemberDeleteDelegate(path, name);
            }
        }

        /// <summary>
        /// The old and new values arrive in that order and reach the delegate in the same
        /// positions.
        /// </summary>
        public void MemberRename(string oldpath, string oldname, string newpath, string newname)
        {
            if (m_MemberRenameDelegate != null)
            {
                m_MemberRenameDelegate(oldpath, oldname, newpath, newname);
            }
        }

        public void MemberReplace(string path, string name)
        {
            if (m_MemberReplaceDelegate != null)
            {
                m_MemberReplaceDelegate(path, name);
            }
        }

        /// <summary>
        /// The cookie begins at 0 and all four delegates at null, until add_ sets the cookie and
        /// one delegate.
        /// </summary>
        internal CILibrefEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_MemberCreateDelegate = null;
            m_MemberDeleteDelegate = null;
            m_MemberRenameDelegate = null;
            m_MemberReplaceDelegate = null;
        }
    }
    internal sealed partial class CILibrefEvents_EventProvider : CILibrefEvents_Event, IDisposable
    {
        private IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Null before the first add_ and after the last remove; it always holds helpers in the
        /// order they were added.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Shared by all four events. A null value here makes the next add_ call Init.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        // Methods
        private void Init()
        {
            IConnectionPoint iConnectionPoint = null;
            // The interface ID comes from this byte array and is passed by reference to
            // FindConnectionPoint. An exception there leaves the connection point null for a retry
            // on the next add_.
            Guid guid = new Guid(new byte[]{24, 90, 0, 4, 158, 164, 209, 17, 159, 130, 0, 96, 151, 14, 119, 233});
            m_ConnectionPointContainer.FindConnectionPoint(ref guid, out iConnectionPoint);
            m_ConnectionPoint = iConnectionPoint;
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Each call creates and advises a separate helper, so duplicate registrations each receive
        /// the event.
        /// </summary>
        public void add_MemberCreate(CILibrefEvents_MemberCreateEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                CILibrefEvents_SinkHelper cILibrefEvents_SinkHelper = new CILibrefEvents_SinkHelper();
                int pdwCookie = 0;
                // Advise comes before the delegate is stored, so a MemberCreate arriving in that
                // window finds null and is skipped.
                m_ConnectionPoint.Advise(cILibrefEvents_SinkHelper, out pdwCookie);
                cILibrefEvents_SinkHelper.m_dwCookie = pdwCookie;
                cILibrefEvents_SinkHelper.m_MemberCreateDelegate = value;
                m_aEventSinkHelpers.Add(cILibrefEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Removes the first helper whose MemberCreate delegate equals value. A null list or no
        /// match leaves everything as it was.
        /// </summary>
        public void remove_MemberCreate(CILibrefEvents_MemberCreateEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    // count is taken before RemoveAt. Example: with helpers [A, B, C], removing B
                    // leaves two advised; the release below runs only when the list held exactly
                    // one helper.
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        CILibrefEvents_SinkHelper cILibrefEvents_SinkHelper = (CILibrefEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (cILibrefEvents_SinkHelper.m_MemberCreateDelegate != null && cILibrefEvents_SinkHelper.m_MemberCreateDelegate.Equals(value))
                        {
                            // The helper is unlisted before Unadvise. An Unadvise exception
                            // therefore propagates after the list has changed and before any
                            // release.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(cILibrefEvents_SinkHelper.m_dwCookie);
                            if (count == 1)
                            {
                                // ReleaseComObject is limited to COM wrappers; a managed
                                // connection point skips it and is simply dropped.
                                if (Marshal.IsComObject(m_ConnectionPoint))
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_MemberCreate, storing the handler in the MemberDelete field.
        /// </summary>
        public void add_MemberDelete(CILibrefEvents_MemberDeleteEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                CILibrefEvents_SinkHelper cILibrefEvents_SinkHelper = new CILibrefEvents_SinkHelper();
                int pdwCookie = 0;
                m_ConnectionPoint.Advise(cILibrefEvents_SinkHelper, out pdwCookie);
                cILibrefEvents_SinkHelper.m_dwCookie = pdwCookie;
                cILibrefEvents_SinkHelper.m_MemberDeleteDelegate = value;
                m_aEventSinkHelpers.Add(cILibrefEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Only helpers created for MemberDelete can match, since every other helper has null in
        /// that field.
        /// </summary>
        public void remove_MemberDelete(CILibrefEvents_MemberDeleteEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        CILibrefEvents_SinkHelper cILibrefEvents_SinkHelper = (CILibrefEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (cILibrefEvents_SinkHelper.m_MemberDeleteDelegate != null && cILibrefEvents_SinkHelper.m_MemberDeleteDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(cILibrefEvents_SinkHelper.m_dwCookie);
                            if (count == 1)
                            {
                                if (Marshal.IsComObject(m_ConnectionPoint))
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers a four-argument rename handler in its own helper, with its own cookie.
        /// </summary>
        public void add_MemberRename(CILibrefEvents_MemberRenameEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                CILibrefEvents_SinkHelper cILibrefEvents_SinkHelper = new CILibrefEvents_SinkHelper();
                int pdwCookie = 0;
                m_ConnectionPoint.Advise(cILibrefEvents_SinkHelper, out pdwCookie);
                cILibrefEvents_SinkHelper.m_dwCookie = pdwCookie;
                cILibrefEvents_SinkHelper.m_MemberRenameDelegate = value;
                m_aEventSinkHelpers.Add(cILibrefEvents_SinkHelper);
            }
        }

        public void remove_MemberRename(CILibrefEvents_MemberRenameEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        CILibrefEvents_SinkHelper cILibrefEvents_SinkHelper = (CILibrefEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (cILibrefEvents_SinkHelper.m_MemberRenameDelegate != null && cILibrefEvents_SinkHelper.m_MemberRenameDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(cILibrefEvents_SinkHelper.m_dwCookie);
                            // Reaching count 1 here, whichever event the helper served, releases
                            // the connection point shared by all four events.
                            if (count == 1)
                            {
                                if (Marshal.IsComObject(m_ConnectionPoint))
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Init is skipped while a connection point is held, so this joins the existing one when
        /// other handlers are active.
        /// </summary>
        public void add_MemberReplace(CILibrefEvents_MemberReplaceEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                CILibrefEvents_SinkHelper cILibrefEvents_SinkHelper = new CILibrefEvents_SinkHelper();
                int pdwCookie = 0;
                m_ConnectionPoint.Advise(cILibrefEvents_SinkHelper, out pdwCookie);
                cILibrefEvents_SinkHelper.m_dwCookie = pdwCookie;
                cILibrefEvents_SinkHelper.m_MemberReplaceDelegate = value;
                m_aEventSinkHelpers.Add(cILibrefEvents_SinkHelper);
            }
        }

        public void remove_MemberReplace(CILibrefEvents_MemberReplaceEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        CILibrefEvents_SinkHelper cILibrefEvents_SinkHelper = (CILibrefEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (cILibrefEvents_SinkHelper.m_MemberReplaceDelegate != null && cILibrefEvents_SinkHelper.m_MemberReplaceDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(cILibrefEvents_SinkHelper.m_dwCookie);
                            if (count == 1)
                            {
                                if (Marshal.IsComObject(m_ConnectionPoint))
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // A single match ends the scan, so a delegate added twice stays
                            // registered once after one removal.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the cast container and defers every COM call to the first add_. A non-container
        /// object throws InvalidCastException here.
        /// </summary>
        public CILibrefEvents_EventProvider(object container)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)container;
        }

        /// <summary>
        /// Invokes Finalize immediately, then suppresses finalization so the collector does not
        /// repeat that cleanup.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            GC.SuppressFinalize(this);
        }
    }
}
