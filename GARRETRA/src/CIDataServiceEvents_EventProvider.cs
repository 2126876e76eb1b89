/*
 * Connects a COM object's library assign and deassign events to .NET delegates. The provider holds
 * the object's connection-point container and finds the event connection point on the first add_
 * call. Each added handler gets its own sink helper, which is advised and then kept in a list with
 * its cookie. Removing a handler unadvises its helper, and removing the last one releases the
 * connection point. Every add and remove locks on the provider instance.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace GARRETRA
{
    /// <summary>
    /// Sink object handed to Advise. Its add_ method sets one of its two delegates, so a callback
    /// for the other event finds null and does nothing.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class CIDataServiceEvents_SinkHelper : CIDataServiceEvents
    {
        public CIDataServiceEvents_LibraryAssignEventHandler m_LibraryAssignDelegate;

        public CIDataServiceEvents_LibraryDeassignEventHandler m_LibraryDeassignDelegate;

        /// <summary>
        /// Cookie that Advise returned for this sink. remove_ passes it to Unadvise to disconnect
        /// only this helper.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// The event source calls this. A null delegate, meaning this helper serves
        /// LibraryDeassign, makes the call a no-op.
        /// </summary>
        public void LibraryAssign(string libref)
        {
            if (m_LibraryAssignDelegate != null)
            {
                m_LibraryAssignDelegate(libref);
            }
        }

        public void LibraryDeassign(string libref)
        {
            if (m_LibraryDeassignDelegate != null)
            {
                m_LibraryDeassignDelegate(libref);
            }
        }

        internal CIDataServiceEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_LibraryAssignDelegate = null;
            m_LibraryDeassignDelegate = null;
        }
    }
    internal sealed partial class CIDataServiceEvents_EventProvider : CIDataServiceEvents_Event, IDisposable
    {
        private IConnectionPointContainer m_ConnectionPointContainer;

        private ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Null until the first add_, and null again once the last helper is removed, so the next
        /// add_ runs Init again.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        // Methods
        private void Init()
        {
            // Finds the connection point for the interface ID built from the byte array and starts
            // an empty helper list. If FindConnectionPoint throws, m_ConnectionPoint stays null
            // and a later add_ retries.
            IConnectionPoint iConnectionPoint = null;
            Guid guid = new Guid(new byte[]{96, 68, 21, 166, 131, 147, 210, 17, 185, 77, 0, 192, 79, 129, 152, 198});
            m_ConnectionPointContainer.FindConnectionPoint(ref guid, out iConnectionPoint);
            m_ConnectionPoint = iConnectionPoint;
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Adding the same delegate twice advises two separate helpers, so it fires twice and needs
        /// two removes.
        /// </summary>
        public void add_LibraryAssign(CIDataServiceEvents_LibraryAssignEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                CIDataServiceEvents_SinkHelper cIDataServiceEvents_SinkHelper = new CIDataServiceEvents_SinkHelper();
                int pdwCookie = 0;
                // The sink is advised before its delegate is set, so an event arriving in that gap
                // is dropped. If Advise throws, the helper never enters the list.
                m_ConnectionPoint.Advise(cIDataServiceEvents_SinkHelper, out pdwCookie);
                cIDataServiceEvents_SinkHelper.m_dwCookie = pdwCookie;
                cIDataServiceEvents_SinkHelper.m_LibraryAssignDelegate = value;
                m_aEventSinkHelpers.Add(cIDataServiceEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Removes only the first helper whose LibraryAssign delegate equals value. Calling it
        /// before any add_, or with an unknown value, changes nothing.
        /// </summary>
        public void remove_LibraryAssign(CIDataServiceEvents_LibraryAssignEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    // count is read before RemoveAt, so count == 1 means the list has just
                    // emptied. Example: with helpers [A, B], removing A keeps the connection
                    // point; removing B then sees count 1 and releases it.
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        CIDataServiceEvents_SinkHelper cIDataServiceEvents_SinkHelper = (CIDataServiceEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (cIDataServiceEvents_SinkHelper.m_LibraryAssignDelegate != null && cIDataServiceEvents_SinkHelper.m_LibraryAssignDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(cIDataServiceEvents_SinkHelper.m_dwCookie);
                            if (count == 1)
                            {
                                // ReleaseComObject accepts only runtime-callable wrappers, so a
                                // managed connection point is just dropped.
                                if (Marshal.IsComObject(m_ConnectionPoint))
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Leaving at once keeps the loop from indexing past the shortened
                            // list, because count still holds the old size.
                            break;
                        }
                    }
                }
            }
        }

        public void add_LibraryDeassign(CIDataServiceEvents_LibraryDeassignEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                CIDataServiceEvents_SinkHelper cIDataServiceEvents_SinkHelper = new CIDataServiceEvents_SinkHelper();
                int pdwCookie = 0;
                m_ConnectionPoint.Advise(cIDataServiceEvents_SinkHelper, out pdwCookie);
                cIDataServiceEvents_SinkHelper.m_dwCookie = pdwCookie;
                cIDataServiceEvents_SinkHelper.m_LibraryDeassignDelegate = value;
                m_aEventSinkHelpers.Add(cIDataServiceEvents_SinkHelper);
            }
        }

        public void remove_LibraryDeassign(CIDataServiceEvents_LibraryDeassignEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        CIDataServiceEvents_SinkHelper cIDataServiceEvents_SinkHelper = (CIDataServiceEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (cIDataServiceEvents_SinkHelper.m_LibraryDeassignDelegate != null && cIDataServiceEvents_SinkHelper.m_LibraryDeassignDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(cIDataServiceEvents_SinkHelper.m_dwCookie);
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
        /// Only stores the container; no COM call happens until the first add_. The cast throws
        /// InvalidCastException if the object lacks IConnectionPointContainer.
        /// </summary>
        public CIDataServiceEvents_EventProvider(object container)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)container;
        }

        /// <summary>
        /// Runs Finalize now, then suppresses the finalizer so the garbage collector does not run
        /// that cleanup again.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            GC.SuppressFinalize(this);
        }
    }
}
