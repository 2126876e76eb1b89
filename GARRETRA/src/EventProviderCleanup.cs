/*
 * Tears down an event provider's connection. Under a lock on the provider, it unadvises each
 * listed sink helper's cookie from the connection point and releases the connection point's
 * runtime callable wrapper. It then nulls both fields through ref parameters, so the provider's
 * own fields end up null. Each provider passes a lambda that casts a sink helper to its own type
 * to read m_dwCookie.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace GARRETRA
{
    /// <summary>
    /// The cleanup that finalization performs for the event providers: under the provider's lock,
    /// unadvise every listed sink, release the connection point and clear both fields.
    /// </summary>
    internal static class EventProviderCleanup
    {
        internal static void Detach(object provider, ref IConnectionPoint connectionPoint, ref ArrayList sinkHelpers, Func<object, int> cookie)
        {
            lock (provider)
            {
                // An exception from the cookie cast, Unadvise or ReleaseComObject ends the loop
                // and is discarded. Sinks after the failing one stay advised, but both fields are
                // still nulled below.
                try
                {
                    // With no connection point, the list is not walked. A second call therefore
                    // finds null and only clears the fields again.
                    if (connectionPoint != null)
                    {
                        foreach (object sinkHelper in sinkHelpers)
                        {
                            connectionPoint.Unadvise(cookie(sinkHelper));
                        }
                        // ReleaseComObject throws for an object that is not a COM object, so this
                        // check keeps a managed IConnectionPoint out of that call.
                        if (Marshal.IsComObject(connectionPoint))
                            Marshal.ReleaseComObject(connectionPoint);
                    }
                }
                catch (Exception)
                {
                }
                connectionPoint = null;
                sinkHelpers = null;
            }
        }
    }

    internal sealed partial class CIDataServiceEvents_EventProvider
    {
        /// <summary>
        /// In C#, a private method named Finalize is not a destructor, so the garbage collector
        /// does not call it. It runs only when invoked explicitly.
        /// </summary>
        private void Finalize()
        {
            EventProviderCleanup.Detach(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, s => ((CIDataServiceEvents_SinkHelper)s).m_dwCookie);
        }
    }

    internal sealed partial class CIDataServiceMemEvents_EventProvider
    {
        private void Finalize()
        {
            EventProviderCleanup.Detach(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, s => ((CIDataServiceMemEvents_SinkHelper)s).m_dwCookie);
        }
    }

    internal sealed partial class CILanguageEvents_EventProvider
    {
        private void Finalize()
        {
            EventProviderCleanup.Detach(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, s => ((CILanguageEvents_SinkHelper)s).m_dwCookie);
        }
    }

    internal sealed partial class CILanguageEvents_1_1_EventProvider
    {
        private void Finalize()
        {
            EventProviderCleanup.Detach(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, s => ((CILanguageEvents_1_1_SinkHelper)s).m_dwCookie);
        }
    }

    internal sealed partial class CILibrefEvents_EventProvider
    {
        private void Finalize()
        {
            EventProviderCleanup.Detach(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, s => ((CILibrefEvents_SinkHelper)s).m_dwCookie);
        }
    }

    /// <summary>
    /// This provider's Dispose invokes Finalize by reflection, which reaches this destructor; the GC
    /// runs it too for a provider that was never disposed.
    /// </summary>
    internal sealed partial class CIODSEvents_EventProvider
    {
        ~CIODSEvents_EventProvider()
        {
            EventProviderCleanup.Detach(this, ref m_ConnectionPoint, ref m_aEventSinkHelpers, s => ((CIODSEvents_SinkHelper)s).m_dwCookie);
        }
    }
}
