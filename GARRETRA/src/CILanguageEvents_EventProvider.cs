/*
 * Connects six COM language events (procedure start and completion, submit completion, data step
 * start and completion, and step error) to .NET delegates. Each add_ method lazily finds the
 * connection point from the stored container. It then advises a new sink helper carrying just that
 * handler and records the helper with its cookie. The source calls the helper's interface methods,
 * which forward to the delegate if one is set. Each remove_ method unadvises the first matching
 * helper and releases the connection point when the last helper goes. All add and remove calls
 * serialize on a lock over the provider.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace GARRETRA
{
    /// <summary>
    /// One instance per added handler. It implements every event method, but its add_ sets only one
    /// delegate field, so callbacks for the other five events fall through the null checks.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class CILanguageEvents_SinkHelper : CILanguageEvents
    {
        /// <summary>
        /// At most one of these six delegates is non-null on a given helper; which one depends on
        /// the add_ method that created it.
        /// </summary>
        public CILanguageEvents_ProcStartEventHandler m_ProcStartDelegate;

        public CILanguageEvents_SubmitCompleteEventHandler m_SubmitCompleteDelegate;

        public CILanguageEvents_ProcCompleteEventHandler m_ProcCompleteDelegate;

        public CILanguageEvents_DatastepStartEventHandler m_DatastepStartDelegate;

        public CILanguageEvents_DatastepCompleteEventHandler m_DatastepCompleteDelegate;

        public CILanguageEvents_StepErrorEventHandler m_StepErrorDelegate;

        /// <summary>
        /// Advise cookie for this sink, which remove_ hands to Unadvise. It stays 0 until Advise
        /// returns.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// The name string passes to the handler unchanged; nothing is invoked when this helper was
        /// made for another event.
        /// </summary>
        public void ProcStart(string name)
        {
            if (m_ProcStartDelegate != null)
            {
                m_ProcStartDelegate(name);
            }
        }

        /// <summary>
        /// Each event gets its own helper, so a helper made by add_SubmitComplete ignores ProcStart
        /// calls and the reverse.
        /// </summary>
        public void SubmitComplete(int returnCode)
        {
            // returnCode is passed to the handler unchanged.
            if (m_SubmitCompleteDelegate != null)
            {
                m_SubmitCompleteDelegate(returnCode);
            }
        }

        public void ProcComplete(string name)
        {
            if (m_ProcCompleteDelegate != null)
            {
                m_ProcCompleteDelegate(name);
            }
        }

        /// <summary>
        /// These parameterless events carry no data, so a handler learns only that the event
        /// happened.
        /// </summary>
        public void DatastepStart()
        {
            if (m_DatastepStartDelegate != null)
            {
                m_DatastepStartDelegate();
            }
        }

        public void DatastepComplete()
        {
            if (m_DatastepCompleteDelegate != null)
            {
                m_DatastepCompleteDelegate();
            }
        }

        /// <summary>
        /// Forwards the step error notification if this helper was created by add_StepError;
        /// otherwise does nothing.
        /// </summary>
        public void StepError()
        {
            if (m_StepErrorDelegate != null)
            {
                m_StepErrorDelegate();
            }
        }

        /// <summary>
        /// Starts with a cookie of 0 and every delegate null. The creating add_ method fills in the
        /// cookie and then one delegate, in that order.
        /// </summary>
        internal CILanguageEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_ProcStartDelegate = null;
            m_SubmitCompleteDelegate = null;
            m_ProcCompleteDelegate = null;
            m_DatastepStartDelegate = null;
            m_DatastepCompleteDelegate = null;
            m_StepErrorDelegate = null;
        }
    }
    internal sealed partial class CILanguageEvents_EventProvider : CILanguageEvents_Event, IDisposable
    {
        /// <summary>
        /// Set only by the constructor and read only by Init.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Helpers currently advised, in the order they were added. Null before the first add_ and
        /// after the last remove.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// A null value here tells the next add_ to call Init.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        // Methods
        private void Init()
        {
            // Finds the connection point for the interface ID built from these bytes and creates
            // the helper list. An exception from FindConnectionPoint leaves both fields unset, so
            // the next add_ tries again.
            IConnectionPoint iConnectionPoint = null;
            Guid guid = new Guid(new byte[]{2, 7, 191, 237, 90, 139, 208, 17, 159, 62, 0, 160, 36, 187, 131, 12});
            m_ConnectionPointContainer.FindConnectionPoint(ref guid, out iConnectionPoint);
            m_ConnectionPoint = iConnectionPoint;
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Every call advises a separate sink, even for a delegate already added. Adding the same
        /// handler twice makes it run twice per event.
        /// </summary>
        public void add_ProcStart(CILanguageEvents_ProcStartEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                CILanguageEvents_SinkHelper cILanguageEvents_SinkHelper = new CILanguageEvents_SinkHelper();
                int pdwCookie = 0;
                // Advise happens before the delegate is stored, so a ProcStart delivered in
                // between is dropped. If Advise throws, the helper is not listed and no cookie is
                // kept.
                m_ConnectionPoint.Advise(cILanguageEvents_SinkHelper, out pdwCookie);
                cILanguageEvents_SinkHelper.m_dwCookie = pdwCookie;
                cILanguageEvents_SinkHelper.m_ProcStartDelegate = value;
                m_aEventSinkHelpers.Add(cILanguageEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Looks for the first helper whose ProcStart delegate equals value, comparing target and
        /// method. Nothing happens if the list is null or nothing matches.
        /// </summary>
        public void remove_ProcStart(CILanguageEvents_ProcStartEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    // count is captured before the removal. Example: with three helpers, removing
                    // one leaves two and keeps the connection point; only a removal that starts
                    // from count 1 empties everything.
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        CILanguageEvents_SinkHelper cILanguageEvents_SinkHelper = (CILanguageEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (cILanguageEvents_SinkHelper.m_ProcStartDelegate != null && cILanguageEvents_SinkHelper.m_ProcStartDelegate.Equals(value))
                        {
                            // The helper leaves the list before Unadvise. If Unadvise throws, it
                            // is already gone and the release below is skipped.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(cILanguageEvents_SinkHelper.m_dwCookie);
                            if (count == 1)
                            {
                                // ReleaseComObject applies only to COM wrappers, so the check
                                // keeps it from running on a managed object.
                                if (Marshal.IsComObject(m_ConnectionPoint))
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // The loop stops after one removal because its bound still holds the
                            // old count.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers a SubmitComplete handler in its own helper. The return code reaches the
        /// delegate exactly as the source reports it.
        /// </summary>
        public void add_SubmitComplete(CILanguageEvents_SubmitCompleteEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                CILanguageEvents_SinkHelper cILanguageEvents_SinkHelper = new CILanguageEvents_SinkHelper();
                int pdwCookie = 0;
                m_ConnectionPoint.Advise(cILanguageEvents_SinkHelper, out pdwCookie);
                cILanguageEvents_SinkHelper.m_dwCookie = pdwCookie;
                cILanguageEvents_SinkHelper.m_SubmitCompleteDelegate = value;
                m_aEventSinkHelpers.Add(cILanguageEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Matches only helpers created for SubmitComplete, since all other helpers hold a null
        /// delegate in that field.
        /// </summary>
        public void remove_SubmitComplete(CILanguageEvents_SubmitCompleteEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        CILanguageEvents_SinkHelper cILanguageEvents_SinkHelper = (CILanguageEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (cILanguageEvents_SinkHelper.m_SubmitCompleteDelegate != null && cILanguageEvents_SinkHelper.m_SubmitCompleteDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(cILanguageEvents_SinkHelper.m_dwCookie);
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
        /// Same sequence as add_ProcStart, but the delegate goes into the ProcComplete field.
        /// </summary>
        public void add_ProcComplete(CILanguageEvents_ProcCompleteEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                CILanguageEvents_SinkHelper cILanguageEvents_SinkHelper = new CILanguageEvents_SinkHelper();
                int pdwCookie = 0;
                m_ConnectionPoint.Advise(cILanguageEvents_SinkHelper, out pdwCookie);
                cILanguageEvents_SinkHelper.m_dwCookie = pdwCookie;
                cILanguageEvents_SinkHelper.m_ProcCompleteDelegate = value;
                m_aEventSinkHelpers.Add(cILanguageEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Unadvises only the first equal ProcComplete handler; if the same delegate was added
        /// twice, one registration stays active.
        /// </summary>
        public void remove_ProcComplete(CILanguageEvents_ProcCompleteEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        CILanguageEvents_SinkHelper cILanguageEvents_SinkHelper = (CILanguageEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (cILanguageEvents_SinkHelper.m_ProcCompleteDelegate != null && cILanguageEvents_SinkHelper.m_ProcCompleteDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(cILanguageEvents_SinkHelper.m_dwCookie);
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
        /// Init runs only when no connection point is held, so all six event kinds share one
        /// connection point while any helper exists.
        /// </summary>
        public void add_DatastepStart(CILanguageEvents_DatastepStartEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                CILanguageEvents_SinkHelper cILanguageEvents_SinkHelper = new CILanguageEvents_SinkHelper();
                int pdwCookie = 0;
                m_ConnectionPoint.Advise(cILanguageEvents_SinkHelper, out pdwCookie);
                cILanguageEvents_SinkHelper.m_dwCookie = pdwCookie;
                cILanguageEvents_SinkHelper.m_DatastepStartDelegate = value;
                m_aEventSinkHelpers.Add(cILanguageEvents_SinkHelper);
            }
        }

        /// <summary>
        /// If this removes the final helper of any event kind, the shared connection point is
        /// released and the list discarded.
        /// </summary>
        public void remove_DatastepStart(CILanguageEvents_DatastepStartEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        CILanguageEvents_SinkHelper cILanguageEvents_SinkHelper = (CILanguageEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (cILanguageEvents_SinkHelper.m_DatastepStartDelegate != null && cILanguageEvents_SinkHelper.m_DatastepStartDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(cILanguageEvents_SinkHelper.m_dwCookie);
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
        /// Each handler for DatastepComplete gets its own cookie, so removing one leaves the others
        /// advised.
        /// </summary>
        public void add_DatastepComplete(CILanguageEvents_DatastepCompleteEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                CILanguageEvents_SinkHelper cILanguageEvents_SinkHelper = new CILanguageEvents_SinkHelper();
                int pdwCookie = 0;
                m_ConnectionPoint.Advise(cILanguageEvents_SinkHelper, out pdwCookie);
                cILanguageEvents_SinkHelper.m_dwCookie = pdwCookie;
                cILanguageEvents_SinkHelper.m_DatastepCompleteDelegate = value;
                m_aEventSinkHelpers.Add(cILanguageEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Removing with a handler that was never added just scans the list and returns without any
        /// COM call.
        /// </summary>
        public void remove_DatastepComplete(CILanguageEvents_DatastepCompleteEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        CILanguageEvents_SinkHelper cILanguageEvents_SinkHelper = (CILanguageEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (cILanguageEvents_SinkHelper.m_DatastepCompleteDelegate != null && cILanguageEvents_SinkHelper.m_DatastepCompleteDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(cILanguageEvents_SinkHelper.m_dwCookie);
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
        /// The StepError delegate is stored after Advise succeeds; until then the helper forwards
        /// nothing.
        /// </summary>
        public void add_StepError(CILanguageEvents_StepErrorEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                CILanguageEvents_SinkHelper cILanguageEvents_SinkHelper = new CILanguageEvents_SinkHelper();
                int pdwCookie = 0;
                m_ConnectionPoint.Advise(cILanguageEvents_SinkHelper, out pdwCookie);
                cILanguageEvents_SinkHelper.m_dwCookie = pdwCookie;
                cILanguageEvents_SinkHelper.m_StepErrorDelegate = value;
                m_aEventSinkHelpers.Add(cILanguageEvents_SinkHelper);
            }
        }

        /// <summary>
        /// Removes the first helper whose StepError delegate equals value. A null value never
        /// matches, because the loop skips helpers whose StepError field is null.
        /// </summary>
        public void remove_StepError(CILanguageEvents_StepErrorEventHandler value)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        CILanguageEvents_SinkHelper cILanguageEvents_SinkHelper = (CILanguageEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (cILanguageEvents_SinkHelper.m_StepErrorDelegate != null && cILanguageEvents_SinkHelper.m_StepErrorDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(cILanguageEvents_SinkHelper.m_dwCookie);
                            // A true value here means the list just became empty, whichever of the
                            // six events registered the helper.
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
        /// Only casts and stores the container. An object without IConnectionPointContainer throws
        /// InvalidCastException here, before any COM call.
        /// </summary>
        public CILanguageEvents_EventProvider(object container)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)container;
        }

        /// <summary>
        /// Calls Finalize directly, then suppresses finalization so that cleanup does not run again
        /// during garbage collection.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            GC.SuppressFinalize(this);
        }
    }
}
