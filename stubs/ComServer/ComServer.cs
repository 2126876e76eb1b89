// Stand-in for the COM server whose events GARRETRA carries (a language/data-library server that
// can't be had here). A plain managed object: it offers a connection point for each source interface it
// is given, keyed by the interface's IID, keeps the sinks advised on it by cookie, and raises any event of
// such an interface on every sink advised for it. It also does what the runtime's COM event support does
// for a COM object: it reads [ComEventInterface] from an X_Event interface and makes that provider over itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Stubs
{
    public sealed class ComServer : IConnectionPointContainer
    {
        internal const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);
        internal const int CONNECT_E_CANNOTCONNECT = unchecked((int)0x80040202);

        private readonly Dictionary<Guid, ConnectionPoint> points = new Dictionary<Guid, ConnectionPoint>();
        private readonly Dictionary<Type, object> providers = new Dictionary<Type, object>();

        public ComServer(params Type[] sourceInterfaces)
        {
            foreach (Type sourceInterface in sourceInterfaces)
            {
                points.Add(sourceInterface.GUID, new ConnectionPoint(this, sourceInterface));
            }
        }

        /// <summary>Number of FindConnectionPoint calls that found a connection point.</summary>
        public int Lookups { get; private set; }

        /// <summary>The event provider behind X_Event interface T, made once per server as a COM object's wrapper does.</summary>
        public T Events<T>() where T : class
        {
            lock (providers)
            {
                if (!providers.TryGetValue(typeof(T), out object provider))
                {
                    ComEventInterfaceAttribute source = typeof(T).GetCustomAttribute<ComEventInterfaceAttribute>();
                    provider = Activator.CreateInstance(source.EventProvider, this);
                    providers.Add(typeof(T), provider);
                }
                return (T)provider;
            }
        }

        /// <summary>Calls one event of source interface T on every sink advised for it, in the order they were advised.</summary>
        public void Raise<T>(Action<T> call)
        {
            points[typeof(T).GUID].Raise(call);
        }

        /// <summary>Number of sinks now advised on the connection point of source interface T.</summary>
        public int Advised<T>()
        {
            return points[typeof(T).GUID].Count;
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (!points.TryGetValue(riid, out ConnectionPoint point))
            {
                throw new COMException("No connection point for " + riid, CONNECT_E_NOCONNECTION);
            }
            Lookups++;
            ppCP = point;
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotImplementedException();
        }
    }

    internal sealed class ConnectionPoint : IConnectionPoint
    {
        private readonly ComServer container;
        private readonly Type sourceInterface;
        private readonly SortedDictionary<int, object> sinks = new SortedDictionary<int, object>();
        private int lastCookie;

        internal ConnectionPoint(ComServer container, Type sourceInterface)
        {
            this.container = container;
            this.sourceInterface = sourceInterface;
        }

        internal int Count
        {
            get { lock (sinks) return sinks.Count; }
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            // The server's QueryInterface for the source IID fails on a sink that doesn't implement it.
            if (!sourceInterface.IsInstanceOfType(pUnkSink))
            {
                throw new COMException("The sink does not implement " + sourceInterface.Name, ComServer.CONNECT_E_CANNOTCONNECT);
            }
            lock (sinks)
            {
                pdwCookie = ++lastCookie;
                sinks.Add(pdwCookie, pUnkSink);
            }
        }

        public void Unadvise(int dwCookie)
        {
            lock (sinks)
            {
                if (!sinks.Remove(dwCookie))
                {
                    throw new COMException("No sink advised with cookie " + dwCookie, ComServer.CONNECT_E_NOCONNECTION);
                }
            }
        }

        public void GetConnectionInterface(out Guid pIID)
        {
            pIID = sourceInterface.GUID;
        }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
        {
            ppCPC = container;
        }

        public void EnumConnections(out IEnumConnections ppEnum)
        {
            throw new NotImplementedException();
        }

        internal void Raise<T>(Action<T> call)
        {
            object[] advised;
            lock (sinks)
            {
                advised = sinks.Values.ToArray();
            }
            foreach (object sink in advised)
            {
                call((T)sink);
            }
        }
    }
}
