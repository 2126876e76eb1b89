/*
 * Bridges COM connection-point events to .NET delegates for two event interfaces. One interface
 * reports member create, delete, replace and rename calls with a library and member name. The
 * other reports proc, data step, submit and global statement progress. Each EventProvider holds
 * the source's IConnectionPointContainer, finds its connection point lazily on the first handler
 * add, and for each added handler advises a fresh SinkHelper and keeps it, with its cookie, in an
 * ArrayList. The source calls the helper's interface methods, each forwarding only to the one
 * delegate stored there, and removing the last handler releases the connection point so the next
 * add starts over.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace GARRETRA
{
	/// <summary>
	/// With no class interface, COM sees only the implemented event interface, and FHidden keeps
	/// the type out of type-library browsing; the provider makes one instance per subscribed
	/// handler.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class CIDataServiceMemEvents_SinkHelper : CIDataServiceMemEvents
	{
		/// <summary>
		/// The provider's add methods set at most one of the four delegate fields per instance; the
		/// others stay null, so this instance ignores calls for those events.
		/// </summary>
		public CIDataServiceMemEvents_MemberCreateEventHandler m_MemberCreateDelegate;

		public CIDataServiceMemEvents_MemberDeleteEventHandler m_MemberDeleteDelegate;

		public CIDataServiceMemEvents_MemberReplaceEventHandler m_MemberReplaceDelegate;

		public CIDataServiceMemEvents_MemberRenameEventHandler m_MemberRenameDelegate;

		/// <summary>
		/// Cookie returned by IConnectionPoint.Advise for this instance; the provider hands it back
		/// to Unadvise to detach exactly this sink and no other.
		/// </summary>
		public int m_dwCookie;

		/// <summary>
		/// Called by the event source. The null check means a helper subscribed for another event,
		/// or not yet given its delegate, drops the call silently.
		/// </summary>
		public void MemberCreate(string library, string member)
		{
			if (m_MemberCreateDelegate != null)
			{
				m_MemberCreateDelegate(library, member);
			}
		}

		public void MemberDelete(string library, string member)
		{
			if (m_MemberDeleteDelegate != null)
			{
				m_MemberDeleteDelegate(library, member);
			}
		}

		public void MemberReplace(string library, string member)
		{
			if (m_MemberReplaceDelegate != null)
			{
				m_MemberReplaceDelegate(library, member);
			}
		}

		/// <summary>
		/// Same forwarding rule as the other three methods: only a helper created by
		/// add_MemberRename has this slot set.
		/// </summary>
		public void MemberRename(string library, string member)
		{
			if (m_MemberRenameDelegate != null)
			{
				m_MemberRenameDelegate(library, member);
			}
		}

		/// <summary>
		/// Internal, so only the providers in this assembly create helpers; the assignments equal
		/// the fields' default values.
		/// </summary>
		internal CIDataServiceMemEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_MemberCreateDelegate = null;
			m_MemberDeleteDelegate = null;
			m_MemberReplaceDelegate = null;
			m_MemberRenameDelegate = null;
		}
	}

	internal sealed partial class CIDataServiceMemEvents_EventProvider : CIDataServiceMemEvents_Event, IDisposable
	{
		/// <summary>
		/// Source object's container, cast in the constructor; only Init uses it, to look up the
		/// connection point.
		/// </summary>
		private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

		/// <summary>
		/// Live helpers, one per add call, in subscription order; null before the first add and
		/// again after the last remove.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;

		/// <summary>
		/// Null doubles as the not-initialized flag: each add calls Init while it is null.
		/// </summary>
		private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Looks up the connection point for the event interface given by the fixed GUID and starts
		/// an empty helper list. A second call would replace both fields, which is why the adds
		/// call it only while m_ConnectionPoint is null.
		/// </summary>
		private void Init()
		{
			System.Runtime.InteropServices.ComTypes.IConnectionPoint ppCP = null;
			Guid guid = new Guid(new byte[] { 100, 68, 21, 166, 131, 147, 210, 17, 185, 77, 0, 192, 79, 129, 152, 198 });
			// If FindConnectionPoint throws, neither field changes and the add fails before any
			// Advise.
			m_ConnectionPointContainer.FindConnectionPoint(ref guid, out ppCP);
			m_ConnectionPoint = ppCP;
			m_aEventSinkHelpers = new ArrayList();
		}

		/// <summary>
		/// Each call subscribes separately, even for a handler already added, so adding the same
		/// delegate twice makes two helpers and the handler runs twice per event until removed
		/// twice.
		/// </summary>
		public void add_MemberCreate(CIDataServiceMemEvents_MemberCreateEventHandler handler)
		{
			// Locking the provider keeps Init, Advise and the list update of concurrent adds and
			// removes from interleaving.
			lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				CIDataServiceMemEvents_SinkHelper sinkHelper = new CIDataServiceMemEvents_SinkHelper();
				int pdwCookie = 0;
				// Advise runs before the delegate is assigned, so an event fired in between meets
				// a null slot and is skipped. If Advise throws, the helper is never listed, but
				// the connection point found by Init stays held.
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_MemberCreateDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}

		/// <summary>
		/// Removes only the first helper whose create slot equals the handler, using
		/// Delegate.Equals (same target and method). A handler never added, or a remove before any
		/// add, leaves everything unchanged.
		/// </summary>
		public void remove_MemberCreate(CIDataServiceMemEvents_MemberCreateEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					// count is read before RemoveAt, but the loop breaks right after removing, so
					// the shifted indices are never read.
					int count = m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						CIDataServiceMemEvents_SinkHelper sinkHelper = (CIDataServiceMemEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_MemberCreateDelegate == null || !sinkHelper.m_MemberCreateDelegate.Equals(handler))
						{
							continue;
						}

						// The helper leaves the list before Unadvise is called, so it is gone from
						// the list even if Unadvise throws.
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						// count is the size before removal, so 1 means the list is now empty. With
						// two helpers, count is 2, the branch is skipped and the connection point
						// stays in use for the remaining one.
						if (count <= 1)
						{
							// ReleaseComObject accepts only runtime-callable wrappers, hence the
							// IsComObject check first.
							if (Marshal.IsComObject(m_ConnectionPoint))
								Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							// With both fields null, the next add runs Init again and a later
							// remove returns at the null check.
							m_aEventSinkHelpers = null;
						}

						break;
					}
				}
			}
		}

		/// <summary>
		/// Same subscribe sequence as add_MemberCreate, storing the handler in the delete slot
		/// instead.
		/// </summary>
		public void add_MemberDelete(CIDataServiceMemEvents_MemberDeleteEventHandler handler)
		{
			lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				CIDataServiceMemEvents_SinkHelper sinkHelper = new CIDataServiceMemEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_MemberDeleteDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}

		/// <summary>
		/// Matches only helpers whose delete slot is set, so an equal delegate added for another
		/// event is never removed here.
		/// </summary>
		public void remove_MemberDelete(CIDataServiceMemEvents_MemberDeleteEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						CIDataServiceMemEvents_SinkHelper sinkHelper = (CIDataServiceMemEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_MemberDeleteDelegate == null || !sinkHelper.m_MemberDeleteDelegate.Equals(handler))
						{
							continue;
						}

						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						if (count <= 1)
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

		/// <summary>
		/// Same sequence again, with the replace slot; each event kind gets its own helper and
		/// cookie.
		/// </summary>
		public void add_MemberReplace(CIDataServiceMemEvents_MemberReplaceEventHandler handler)
		{
			lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				CIDataServiceMemEvents_SinkHelper sinkHelper = new CIDataServiceMemEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_MemberReplaceDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}

		/// <summary>
		/// A helper counts toward the last-one release whatever event it serves, so removing a
		/// replace handler can release the connection point only when no other handler of any kind
		/// remains.
		/// </summary>
		public void remove_MemberReplace(CIDataServiceMemEvents_MemberReplaceEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						CIDataServiceMemEvents_SinkHelper sinkHelper = (CIDataServiceMemEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_MemberReplaceDelegate == null || !sinkHelper.m_MemberReplaceDelegate.Equals(handler))
						{
							continue;
						}

						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						if (count <= 1)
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

		/// <summary>
		/// Same sequence, with the rename slot.
		/// </summary>
		public void add_MemberRename(CIDataServiceMemEvents_MemberRenameEventHandler handler)
		{
			lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				CIDataServiceMemEvents_SinkHelper sinkHelper = new CIDataServiceMemEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_MemberRenameDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}

		/// <summary>
		/// Same search, unadvise and release steps as the other removes, keyed on the rename slot.
		/// </summary>
		public void remove_MemberRename(CIDataServiceMemEvents_MemberRenameEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						CIDataServiceMemEvents_SinkHelper sinkHelper = (CIDataServiceMemEvents_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_MemberRenameDelegate == null || !sinkHelper.m_MemberRenameDelegate.Equals(handler))
						{
							continue;
						}

						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						if (count <= 1)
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

		/// <summary>
		/// The cast queries the object for IConnectionPointContainer and throws
		/// InvalidCastException if it lacks it; no connection point is sought until the first add.
		/// </summary>
		public CIDataServiceMemEvents_EventProvider(object container)
		{
			m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
		}

		/// <summary>
		/// Calls Finalize, then tells the GC to skip this object's finalizer so it does not run
		/// again during collection.
		/// </summary>
		public void Dispose()
		{
			Finalize();
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Sink for the language event interface; like the member helper, each instance carries one
	/// delegate slot that is set and one cookie.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class CILanguageEvents_1_1_SinkHelper : CILanguageEvents_1_1
	{
		public CILanguageEvents_ProcStartEventHandler_2 m_ProcStartDelegate;

		public CILanguageEvents_SubmitCompleteEventHandler_2 m_SubmitCompleteDelegate;

		public CILanguageEvents_ProcCompleteEventHandler_2 m_ProcCompleteDelegate;

		public CILanguageEvents_DatastepStartEventHandler_2 m_DatastepStartDelegate;

		public CILanguageEvents_DatastepCompleteEventHandler_2 m_DatastepCompleteDelegate;

		public CILanguageEvents_StepErrorEventHandler_2 m_StepErrorDelegate;

		/// <summary>
		/// Of the eight delegate slots, the provider's add methods set exactly one per instance;
		/// the rest stay null.
		/// </summary>
		public CILanguageEvents_1_1_GlobalstmtCompleteEventHandler m_GlobalstmtCompleteDelegate;

		public CILanguageEvents_1_1_GlobalstmtErrorEventHandler m_GlobalstmtErrorDelegate;

		/// <summary>
		/// Cookie from Advise, returned to Unadvise when this helper's handler is removed.
		/// </summary>
		public int m_dwCookie;

		/// <summary>
		/// The source passes the proc name; the helper forwards it unchanged, or drops the call
		/// when this slot is unset.
		/// </summary>
		public void ProcStart(string procName)
		{
			if (m_ProcStartDelegate != null)
			{
				m_ProcStartDelegate(procName);
			}
		}

		/// <summary>
		/// The return code is forwarded as received; the helper does not inspect it.
		/// </summary>
		public void SubmitComplete(int returnCode)
		{
			if (m_SubmitCompleteDelegate != null)
			{
				m_SubmitCompleteDelegate(returnCode);
			}
		}

		public void ProcComplete(string procName)
		{
			if (m_ProcCompleteDelegate != null)
			{
				m_ProcCompleteDelegate(procName);
			}
		}

		/// <summary>
		/// Events without arguments forward only the call itself, under the same null rule.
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
		/// Like the two data-step methods, this takes no arguments and runs only a helper created
		/// by add_StepError.
		/// </summary>
		public void StepError()
		{
			if (m_StepErrorDelegate != null)
			{
				m_StepErrorDelegate();
			}
		}

		/// <summary>
		/// The statement name is forwarded unchanged to the one delegate, if set.
		/// </summary>
		public void GlobalstmtComplete(string statementName)
		{
			if (m_GlobalstmtCompleteDelegate != null)
			{
				m_GlobalstmtCompleteDelegate(statementName);
			}
		}

		public void GlobalstmtError(string statementName)
		{
			if (m_GlobalstmtErrorDelegate != null)
			{
				m_GlobalstmtErrorDelegate(statementName);
			}
		}

		/// <summary>
		/// Internal constructor; the assignments equal the fields' default values.
		/// </summary>
		internal CILanguageEvents_1_1_SinkHelper()
		{
			m_dwCookie = 0;
			m_ProcStartDelegate = null;
			m_SubmitCompleteDelegate = null;
			m_ProcCompleteDelegate = null;
			m_DatastepStartDelegate = null;
			m_DatastepCompleteDelegate = null;
			m_StepErrorDelegate = null;
			m_GlobalstmtCompleteDelegate = null;
			m_GlobalstmtErrorDelegate = null;
		}
	}

	internal sealed partial class CILanguageEvents_1_1_EventProvider : CILanguageEvents_1_1_Event, IDisposable
	{
		/// <summary>
		/// Container cast in the constructor and read only by Init.
		/// </summary>
		private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

		/// <summary>
		/// Helpers for all eight event kinds share this one list and one connection point.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;

		private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Same as the member provider's Init but with this interface's own fixed GUID, so the two
		/// providers attach to different connection points even on the same container.
		/// </summary>
		private void Init()
		{
			System.Runtime.InteropServices.ComTypes.IConnectionPoint ppCP = null;
			Guid guid = new Guid(new byte[] { 2, 7, 102, 102, 90, 139, 208, 17, 159, 62, 0, 160, 36, 187, 131, 12 });
			m_ConnectionPointContainer.FindConnectionPoint(ref guid, out ppCP);
			m_ConnectionPoint = ppCP;
			m_aEventSinkHelpers = new ArrayList();
		}

		/// <summary>
		/// Each of the eight add methods repeats this sequence with a different slot: lazy Init,
		/// new helper, Advise, store the cookie and delegate, then list the helper.
		/// </summary>
		public void add_ProcStart(CILanguageEvents_ProcStartEventHandler_2 handler)
		{
			lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				CILanguageEvents_1_1_SinkHelper sinkHelper = new CILanguageEvents_1_1_SinkHelper();
				int pdwCookie = 0;
				// Advise precedes assigning the delegate, so a ProcStart fired in between is
				// dropped by the helper's null check.
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_ProcStartDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}

		/// <summary>
		/// Finds the first helper whose ProcStart slot equals the handler, removes it, unadvises it
		/// and, if it was the last helper, releases the connection point.
		/// </summary>
		public void remove_ProcStart(CILanguageEvents_ProcStartEventHandler_2 handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						CILanguageEvents_1_1_SinkHelper sinkHelper = (CILanguageEvents_1_1_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_ProcStartDelegate == null || !sinkHelper.m_ProcStartDelegate.Equals(handler))
						{
							continue;
						}

						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						// True only when the removed helper was the sole entry; the list is empty
						// afterwards.
						if (count <= 1)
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

		/// <summary>
		/// Same sequence, with the submit-complete slot.
		/// </summary>
		public void add_SubmitComplete(CILanguageEvents_SubmitCompleteEventHandler_2 handler)
		{
			lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				CILanguageEvents_1_1_SinkHelper sinkHelper = new CILanguageEvents_1_1_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_SubmitCompleteDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}

		/// <summary>
		/// Removes at most one matching helper per call, so duplicates need one remove each.
		/// </summary>
		public void remove_SubmitComplete(CILanguageEvents_SubmitCompleteEventHandler_2 handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						CILanguageEvents_1_1_SinkHelper sinkHelper = (CILanguageEvents_1_1_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_SubmitCompleteDelegate == null || !sinkHelper.m_SubmitCompleteDelegate.Equals(handler))
						{
							continue;
						}

						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						if (count <= 1)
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

		/// <summary>
		/// Same sequence, with the proc-complete slot.
		/// </summary>
		public void add_ProcComplete(CILanguageEvents_ProcCompleteEventHandler_2 handler)
		{
			lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				CILanguageEvents_1_1_SinkHelper sinkHelper = new CILanguageEvents_1_1_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_ProcCompleteDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}

		/// <summary>
		/// Helpers whose proc-complete slot is null are skipped, whatever else they hold.
		/// </summary>
		public void remove_ProcComplete(CILanguageEvents_ProcCompleteEventHandler_2 handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						CILanguageEvents_1_1_SinkHelper sinkHelper = (CILanguageEvents_1_1_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_ProcCompleteDelegate == null || !sinkHelper.m_ProcCompleteDelegate.Equals(handler))
						{
							continue;
						}

						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						if (count <= 1)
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

		/// <summary>
		/// Same sequence, with the data-step-start slot.
		/// </summary>
		public void add_DatastepStart(CILanguageEvents_DatastepStartEventHandler_2 handler)
		{
			lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				CILanguageEvents_1_1_SinkHelper sinkHelper = new CILanguageEvents_1_1_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_DatastepStartDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}

		/// <summary>
		/// Same search and last-one release as remove_ProcStart, keyed on the data-step-start slot.
		/// </summary>
		public void remove_DatastepStart(CILanguageEvents_DatastepStartEventHandler_2 handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						CILanguageEvents_1_1_SinkHelper sinkHelper = (CILanguageEvents_1_1_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_DatastepStartDelegate == null || !sinkHelper.m_DatastepStartDelegate.Equals(handler))
						{
							continue;
						}

						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						if (count <= 1)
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

		/// <summary>
		/// Same sequence, with the data-step-complete slot.
		/// </summary>
		public void add_DatastepComplete(CILanguageEvents_DatastepCompleteEventHandler_2 handler)
		{
			lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				CILanguageEvents_1_1_SinkHelper sinkHelper = new CILanguageEvents_1_1_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_DatastepCompleteDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}

		/// <summary>
		/// Same removal steps, keyed on the data-step-complete slot.
		/// </summary>
		public void remove_DatastepComplete(CILanguageEvents_DatastepCompleteEventHandler_2 handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						CILanguageEvents_1_1_SinkHelper sinkHelper = (CILanguageEvents_1_1_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_DatastepCompleteDelegate == null || !sinkHelper.m_DatastepCompleteDelegate.Equals(handler))
						{
							continue;
						}

						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						if (count <= 1)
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

		/// <summary>
		/// Same sequence, with the step-error slot.
		/// </summary>
		public void add_StepError(CILanguageEvents_StepErrorEventHandler_2 handler)
		{
			lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				CILanguageEvents_1_1_SinkHelper sinkHelper = new CILanguageEvents_1_1_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_StepErrorDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}

		/// <summary>
		/// Same removal steps, keyed on the step-error slot.
		/// </summary>
		public void remove_StepError(CILanguageEvents_StepErrorEventHandler_2 handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						CILanguageEvents_1_1_SinkHelper sinkHelper = (CILanguageEvents_1_1_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_StepErrorDelegate == null || !sinkHelper.m_StepErrorDelegate.Equals(handler))
						{
							continue;
						}

						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						if (count <= 1)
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

		/// <summary>
		/// Same sequence, with the global-statement-complete slot.
		/// </summary>
		public void add_GlobalstmtComplete(CILanguageEvents_1_1_GlobalstmtCompleteEventHandler handler)
		{
			lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				CILanguageEvents_1_1_SinkHelper sinkHelper = new CILanguageEvents_1_1_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_GlobalstmtCompleteDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}

		/// <summary>
		/// Same removal steps, keyed on the global-statement-complete slot.
		/// </summary>
		public void remove_GlobalstmtComplete(CILanguageEvents_1_1_GlobalstmtCompleteEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						CILanguageEvents_1_1_SinkHelper sinkHelper = (CILanguageEvents_1_1_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_GlobalstmtCompleteDelegate == null || !sinkHelper.m_GlobalstmtCompleteDelegate.Equals(handler))
						{
							continue;
						}

						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						if (count <= 1)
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

		/// <summary>
		/// Same sequence, with the global-statement-error slot.
		/// </summary>
		public void add_GlobalstmtError(CILanguageEvents_1_1_GlobalstmtErrorEventHandler handler)
		{
			lock (this)
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				CILanguageEvents_1_1_SinkHelper sinkHelper = new CILanguageEvents_1_1_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_GlobalstmtErrorDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
		}

		/// <summary>
		/// Same removal steps, keyed on the global-statement-error slot.
		/// </summary>
		public void remove_GlobalstmtError(CILanguageEvents_1_1_GlobalstmtErrorEventHandler handler)
		{
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int i = 0; i < count; i++)
					{
						CILanguageEvents_1_1_SinkHelper sinkHelper = (CILanguageEvents_1_1_SinkHelper)m_aEventSinkHelpers[i];
						if (sinkHelper.m_GlobalstmtErrorDelegate == null || !sinkHelper.m_GlobalstmtErrorDelegate.Equals(handler))
						{
							continue;
						}

						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						if (count <= 1)
						{
							// Skipped for objects that are not runtime-callable wrappers, since
							// ReleaseComObject rejects them.
							if (Marshal.IsComObject(m_ConnectionPoint))
								Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							// Clearing both fields returns the provider to its pre-first-add
							// state, so a later add runs Init again.
							m_aEventSinkHelpers = null;
						}

						break;
					}
				}
			}
		}

		/// <summary>
		/// The cast throws InvalidCastException if the object lacks IConnectionPointContainer; the
		/// lookup itself waits for the first add.
		/// </summary>
		public CILanguageEvents_1_1_EventProvider(object container)
		{
			m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
		}

		/// <summary>
		/// Calls Finalize, then suppresses the finalizer so it does not run a second time.
		/// </summary>
		public void Dispose()
		{
			Finalize();
			GC.SuppressFinalize(this);
		}
	}
}
