/*
 * Declares the managed side of a COM server's event (source) interfaces, plus the types used to
 * subscribe to them. Each source interface lists callbacks that a sink helper implements. Each
 * delegate repeats one callback's parameters, so that callback's arguments can be handed to a
 * handler one for one. Each _Event interface offers add_/remove_ methods and, through its
 * ComEventInterface attribute, ties a source interface to its provider class. Calls run from the
 * server into a sink helper method and then on to handlers registered through the matching _Event
 * interface.
 */
using System.Runtime.InteropServices;

namespace GARRETRA
{
    // The server's outgoing (source) interfaces, as the sink helpers implement them. Each [Guid] is the
    // IID that its provider's Init() passes to FindConnectionPoint.
    [Guid("A6154460-9383-11D2-B94D-00C04F8198C6")]
    public interface CIDataServiceEvents
    {
        /// <summary>
        /// None of these interfaces has an InterfaceType attribute, so COM sees each one as dual,
        /// with vtable slots in declaration order. Inserting, removing or reordering a method
        /// shifts every later slot for a server that calls by slot.
        /// </summary>
        void LibraryAssign(string libref);
        void LibraryDeassign(string libref);
    }

    /// <summary>
    /// Member-level data-service callbacks sit on their own interface with their own IID. Handlers
    /// added through CIDataServiceEvents_Event never receive member changes; those come only
    /// through CIDataServiceMemEvents_Event.
    /// </summary>
    [Guid("A6154464-9383-11D2-B94D-00C04F8198C6")]
    public interface CIDataServiceMemEvents
    {
        /// <summary>
        /// Each member callback passes the library and the member as two separate strings, not as
        /// one qualified name.
        /// </summary>
        void MemberCreate(string library, string member);
        void MemberDelete(string library, string member);
        void MemberReplace(string library, string member);
        /// <summary>
        /// This rename passes a single library/member pair, unlike the four-string
        /// CILibrefEvents.MemberRename. Handlers for the two renames are therefore not
        /// interchangeable.
        /// </summary>
        void MemberRename(string library, string member);
    }

    /// <summary>
    /// CILanguageEvents and CILanguageEvents_1_1 are distinct interfaces with distinct IIDs, even
    /// though their first six methods match. Each has its own delegates, _Event interface and
    /// provider, so a client subscribes through one or the other.
    /// </summary>
    [Guid("EDBF0702-8B5A-11D0-9F3E-00A024BB830C")]
    public interface CILanguageEvents
    {
        /// <summary>
        /// StepError and the two data-step callbacks carry no arguments. Any link between them and
        /// a named procedure must come from state that the handler keeps itself.
        /// </summary>
        void ProcStart(string name);
        void SubmitComplete(int returnCode);
        void ProcComplete(string name);
        void DatastepStart();
        void DatastepComplete();
        void StepError();
    }

    /// <summary>
    /// Repeats the six CILanguageEvents methods in the same order and appends the two
    /// global-statement callbacks after them. The shared slots therefore line up between the two
    /// interfaces.
    /// </summary>
    [Guid("66660702-8B5A-11D0-9F3E-00A024BB830C")]
    public interface CILanguageEvents_1_1
    {
        /// <summary>
        /// The parameter is named procName here and name in CILanguageEvents. The types are the
        /// same, so only the name differs.
        /// </summary>
        void ProcStart(string procName);
        void SubmitComplete(int returnCode);
        void ProcComplete(string procName);
        void DatastepStart();
        void DatastepComplete();
        void StepError();
        /// <summary>
        /// GlobalstmtComplete and GlobalstmtError each carry the statement's name, whereas
        /// StepError carries nothing.
        /// </summary>
        void GlobalstmtComplete(string statementName);
        void GlobalstmtError(string statementName);
    }

    /// <summary>
    /// Reports members by path and name. It is a separate subscription from CIDataServiceMemEvents,
    /// even though both have create, delete, rename and replace callbacks.
    /// </summary>
    [Guid("04005A18-A49E-11D1-9F82-0060970E77E9")]
    public interface CILibrefEvents
    {
        void MemberCreate(string path, string name);
        void MemberDelete(string path, string name);
        /// <summary>
        /// Passes four strings: old path, old name, new path, new name. Because all four are
        /// strings, a handler that swaps old and new still compiles.
        /// </summary>
        void MemberRename(string oldpath, string oldname, string newpath, string newname);
        void MemberReplace(string path, string name);
    }

    /// <summary>
    /// Reports output structure through callbacks named in open/close pairs:
    /// Hierarchy/HierarchyClose, Directory/DirectoryClose and HTMLFileOpen/HTMLFileClose.
    /// </summary>
    [Guid("508B1EDA-0E86-11D1-9F6E-00A024BB85A3")]
    public interface CIODSEvents
    {
        void Hierarchy(int level, string label);
        /// <summary>
        /// HierarchyClose carries only the level, while DirectoryClose carries level and number. A
        /// handler matching closes to opens must key hierarchies by level alone and directories by
        /// both values.
        /// </summary>
        void HierarchyClose(int level);
        /// <summary>
        /// Directory and HTMLAnchor share the same shape (level, number, flags, name, label), but
        /// each has its own delegate type.
        /// </summary>
        void Directory(int level, int number, int flags, string name, string label);
        void DirectoryClose(int level, int number);
        /// <summary>
        /// Here fileType is an int and comes first. CIODSFileEvents.FileOpen and FileClose take it
        /// as a short in third place, so handlers written for one interface do not fit the other.
        /// </summary>
        void HTMLFileOpen(int fileType, string name, string path);
        void HTMLAnchor(int level, int number, int flags, string name, string label);
        void HTMLFileClose(int fileType, string name, string path);
        void Output(int level, int number, string name, string label, string path);
        /// <summary>
        /// HTMLText and HTMLMark each take a single string, with no level or number tying it to a
        /// position in the hierarchy.
        /// </summary>
        void HTMLText(string text);
        void HTMLMark(string mark);
    }

    // Only its sink helper uses it; its IID appears nowhere in these files.
    public interface CIODSFileEvents
    {
        /// <summary>
        /// Takes name, path, fileType and label in that order, with fileType as a short. The
        /// delegates below repeat this order and type exactly.
        /// </summary>
        void FileOpen(string name, string path, short fileType, string label);
        void FileClose(string name, string path, short fileType, string label);
        void DirectoryBegin(int level, int number, string name, string label);
        void DirectoryEnd(int level);
        void OutputElement(int level, string name, string label, short elementType, string path);
        /// <summary>
        /// Puts name and label before level, the reverse of OutputElement's level-first order, and
        /// adds an anchor string after the path.
        /// </summary>
        void AnchorElement(string name, string label, int level, string path, string anchor);
    }

    // Handler delegates, shaped as the matching sink methods.
    public delegate void CIDataServiceEvents_LibraryAssignEventHandler(string libref);
    /// <summary>
    /// Each delegate must keep its callback's parameter types and order. If one side changes
    /// without the other, arguments can no longer be handed across one for one.
    /// </summary>
    public delegate void CIDataServiceEvents_LibraryDeassignEventHandler(string libref);
    public delegate void CIDataServiceMemEvents_MemberCreateEventHandler(string library, string member);
    public delegate void CIDataServiceMemEvents_MemberDeleteEventHandler(string library, string member);
    public delegate void CIDataServiceMemEvents_MemberReplaceEventHandler(string library, string member);
    public delegate void CIDataServiceMemEvents_MemberRenameEventHandler(string library, string member);
    public delegate void CILanguageEvents_ProcStartEventHandler(string name);
    public delegate void CILanguageEvents_SubmitCompleteEventHandler(int returnCode);
    public delegate void CILanguageEvents_ProcCompleteEventHandler(string name);
    public delegate void CILanguageEvents_DatastepStartEventHandler();
    public delegate void CILanguageEvents_DatastepCompleteEventHandler();
    public delegate void CILanguageEvents_StepErrorEventHandler();
    /// <summary>
    /// The _2 delegates mirror the CILanguageEvents_1_1 callbacks. They are separate types from the
    /// unsuffixed CILanguageEvents delegates, and C# does not convert between delegate types, so a
    /// handler stored as one must be wrapped to reach the other interface's add_ method.
    /// </summary>
    public delegate void CILanguageEvents_ProcStartEventHandler_2(string procName);
    public delegate void CILanguageEvents_SubmitCompleteEventHandler_2(int returnCode);
    public delegate void CILanguageEvents_ProcCompleteEventHandler_2(string procName);
    public delegate void CILanguageEvents_DatastepStartEventHandler_2();
    public delegate void CILanguageEvents_DatastepCompleteEventHandler_2();
    public delegate void CILanguageEvents_StepErrorEventHandler_2();
    /// <summary>
    /// Only the two callbacks that CILanguageEvents lacks get 1_1 delegates; the six shared
    /// callbacks use the _2 delegates above.
    /// </summary>
    public delegate void CILanguageEvents_1_1_GlobalstmtCompleteEventHandler(string statementName);
    public delegate void CILanguageEvents_1_1_GlobalstmtErrorEventHandler(string statementName);
    public delegate void CILibrefEvents_MemberCreateEventHandler(string path, string name);
    public delegate void CILibrefEvents_MemberDeleteEventHandler(string path, string name);
    public delegate void CILibrefEvents_MemberRenameEventHandler(string oldpath, string oldname, string newpath, string newname);
    public delegate void CILibrefEvents_MemberReplaceEventHandler(string path, string name);
    public delegate void CIODSEvents_HierarchyEventHandler(int level, string label);
    public delegate void CIODSEvents_HierarchyCloseEventHandler(int level);
    public delegate void CIODSEvents_DirectoryEventHandler(int level, int number, int flags, string name, string label);
    public delegate void CIODSEvents_DirectoryCloseEventHandler(int level, int number);
    public delegate void CIODSEvents_HTMLFileOpenEventHandler(int fileType, string name, string path);
    public delegate void CIODSEvents_HTMLAnchorEventHandler(int level, int number, int flags, string name, string label);
    public delegate void CIODSEvents_HTMLFileCloseEventHandler(int fileType, string name, string path);
    public delegate void CIODSEvents_OutputEventHandler(int level, int number, string name, string label, string path);
    public delegate void CIODSEvents_HTMLTextEventHandler(string text);
    public delegate void CIODSEvents_HTMLMarkEventHandler(string mark);
    /// <summary>
    /// These delegates keep the short fileType and elementType of their CIODSFileEvents callbacks.
    /// </summary>
    public delegate void CIODSFileEvents_FileOpenEventHandler(string name, string path, short fileType, string label);
    public delegate void CIODSFileEvents_FileCloseEventHandler(string name, string path, short fileType, string label);
    public delegate void CIODSFileEvents_DirectoryBeginEventHandler(int level, int number, string name, string label);
    public delegate void CIODSFileEvents_DirectoryEndEventHandler(int level);
    public delegate void CIODSFileEvents_OutputElementEventHandler(int level, string name, string label, short elementType, string path);
    public delegate void CIODSFileEvents_AnchorElementEventHandler(string name, string label, int level, string path, string anchor);

    // The add_/remove_ methods each provider implements. [ComEventInterface] names the provider that a
    // COM runtime creates over the server object when a caller subscribes through the interface.
    [ComEventInterface(typeof(CIDataServiceEvents), typeof(CIDataServiceEvents_EventProvider))]
    public interface CIDataServiceEvents_Event
    {
        /// <summary>
        /// The add_/remove_ pairs are declared as plain interface methods, not as C# events.
        /// Callers therefore invoke them directly, for example add_LibraryAssign(handler).
        /// </summary>
        void add_LibraryAssign(CIDataServiceEvents_LibraryAssignEventHandler handler);
        void remove_LibraryAssign(CIDataServiceEvents_LibraryAssignEventHandler handler);
        void add_LibraryDeassign(CIDataServiceEvents_LibraryDeassignEventHandler handler);
        void remove_LibraryDeassign(CIDataServiceEvents_LibraryDeassignEventHandler handler);
    }

    /// <summary>
    /// The first typeof names the source interface whose callbacks these handlers receive, and the
    /// second names the provider class. Both must belong to the same family, as here with
    /// CIDataServiceMemEvents and CIDataServiceMemEvents_EventProvider.
    /// </summary>
    [ComEventInterface(typeof(CIDataServiceMemEvents), typeof(CIDataServiceMemEvents_EventProvider))]
    public interface CIDataServiceMemEvents_Event
    {
        void add_MemberCreate(CIDataServiceMemEvents_MemberCreateEventHandler handler);
        void remove_MemberCreate(CIDataServiceMemEvents_MemberCreateEventHandler handler);
        void add_MemberDelete(CIDataServiceMemEvents_MemberDeleteEventHandler handler);
        void remove_MemberDelete(CIDataServiceMemEvents_MemberDeleteEventHandler handler);
        void add_MemberReplace(CIDataServiceMemEvents_MemberReplaceEventHandler handler);
        void remove_MemberReplace(CIDataServiceMemEvents_MemberReplaceEventHandler handler);
        void add_MemberRename(CIDataServiceMemEvents_MemberRenameEventHandler handler);
        void remove_MemberRename(CIDataServiceMemEvents_MemberRenameEventHandler handler);
    }

    /// <summary>
    /// Takes the unsuffixed CILanguageEvents delegates, while CILanguageEvents_1_1_Event takes the
    /// _2 delegates for the same six event names.
    /// </summary>
    [ComEventInterface(typeof(CILanguageEvents), typeof(CILanguageEvents_EventProvider))]
    public interface CILanguageEvents_Event
    {
        void add_ProcStart(CILanguageEvents_ProcStartEventHandler handler);
        void remove_ProcStart(CILanguageEvents_ProcStartEventHandler handler);
        void add_SubmitComplete(CILanguageEvents_SubmitCompleteEventHandler handler);
        void remove_SubmitComplete(CILanguageEvents_SubmitCompleteEventHandler handler);
        void add_ProcComplete(CILanguageEvents_ProcCompleteEventHandler handler);
        void remove_ProcComplete(CILanguageEvents_ProcCompleteEventHandler handler);
        void add_DatastepStart(CILanguageEvents_DatastepStartEventHandler handler);
        void remove_DatastepStart(CILanguageEvents_DatastepStartEventHandler handler);
        void add_DatastepComplete(CILanguageEvents_DatastepCompleteEventHandler handler);
        void remove_DatastepComplete(CILanguageEvents_DatastepCompleteEventHandler handler);
        void add_StepError(CILanguageEvents_StepErrorEventHandler handler);
        void remove_StepError(CILanguageEvents_StepErrorEventHandler handler);
    }

    [ComEventInterface(typeof(CILanguageEvents_1_1), typeof(CILanguageEvents_1_1_EventProvider))]
    public interface CILanguageEvents_1_1_Event
    {
        void add_ProcStart(CILanguageEvents_ProcStartEventHandler_2 handler);
        void remove_ProcStart(CILanguageEvents_ProcStartEventHandler_2 handler);
        void add_SubmitComplete(CILanguageEvents_SubmitCompleteEventHandler_2 handler);
        void remove_SubmitComplete(CILanguageEvents_SubmitCompleteEventHandler_2 handler);
        void add_ProcComplete(CILanguageEvents_ProcCompleteEventHandler_2 handler);
        void remove_ProcComplete(CILanguageEvents_ProcCompleteEventHandler_2 handler);
        void add_DatastepStart(CILanguageEvents_DatastepStartEventHandler_2 handler);
        void remove_DatastepStart(CILanguageEvents_DatastepStartEventHandler_2 handler);
        void add_DatastepComplete(CILanguageEvents_DatastepCompleteEventHandler_2 handler);
        void remove_DatastepComplete(CILanguageEvents_DatastepCompleteEventHandler_2 handler);
        void add_StepError(CILanguageEvents_StepErrorEventHandler_2 handler);
        void remove_StepError(CILanguageEvents_StepErrorEventHandler_2 handler);
        /// <summary>
        /// The Globalstmt subscriptions are offered only on this interface.
        /// </summary>
        void add_GlobalstmtComplete(CILanguageEvents_1_1_GlobalstmtCompleteEventHandler handler);
        void remove_GlobalstmtComplete(CILanguageEvents_1_1_GlobalstmtCompleteEventHandler handler);
        void add_GlobalstmtError(CILanguageEvents_1_1_GlobalstmtErrorEventHandler handler);
        void remove_GlobalstmtError(CILanguageEvents_1_1_GlobalstmtErrorEventHandler handler);
    }

    [ComEventInterface(typeof(CILibrefEvents), typeof(CILibrefEvents_EventProvider))]
    public interface CILibrefEvents_Event
    {
        void add_MemberCreate(CILibrefEvents_MemberCreateEventHandler handler);
        void remove_MemberCreate(CILibrefEvents_MemberCreateEventHandler handler);
        void add_MemberDelete(CILibrefEvents_MemberDeleteEventHandler handler);
        void remove_MemberDelete(CILibrefEvents_MemberDeleteEventHandler handler);
        /// <summary>
        /// Takes the four-string rename delegate: old path and name first, then the new ones.
        /// </summary>
        void add_MemberRename(CILibrefEvents_MemberRenameEventHandler handler);
        void remove_MemberRename(CILibrefEvents_MemberRenameEventHandler handler);
        void add_MemberReplace(CILibrefEvents_MemberReplaceEventHandler handler);
        void remove_MemberReplace(CILibrefEvents_MemberReplaceEventHandler handler);
    }

    /// <summary>
    /// Covers all ten CIODSEvents callbacks, in the same order as the source interface.
    /// </summary>
    [ComEventInterface(typeof(CIODSEvents), typeof(CIODSEvents_EventProvider))]
    public interface CIODSEvents_Event
    {
        void add_Hierarchy(CIODSEvents_HierarchyEventHandler handler);
        void remove_Hierarchy(CIODSEvents_HierarchyEventHandler handler);
        void add_HierarchyClose(CIODSEvents_HierarchyCloseEventHandler handler);
        void remove_HierarchyClose(CIODSEvents_HierarchyCloseEventHandler handler);
        void add_Directory(CIODSEvents_DirectoryEventHandler handler);
        void remove_Directory(CIODSEvents_DirectoryEventHandler handler);
        void add_DirectoryClose(CIODSEvents_DirectoryCloseEventHandler handler);
        void remove_DirectoryClose(CIODSEvents_DirectoryCloseEventHandler handler);
        void add_HTMLFileOpen(CIODSEvents_HTMLFileOpenEventHandler handler);
        void remove_HTMLFileOpen(CIODSEvents_HTMLFileOpenEventHandler handler);
        void add_HTMLAnchor(CIODSEvents_HTMLAnchorEventHandler handler);
        void remove_HTMLAnchor(CIODSEvents_HTMLAnchorEventHandler handler);
        void add_HTMLFileClose(CIODSEvents_HTMLFileCloseEventHandler handler);
        void remove_HTMLFileClose(CIODSEvents_HTMLFileCloseEventHandler handler);
        void add_Output(CIODSEvents_OutputEventHandler handler);
        void remove_Output(CIODSEvents_OutputEventHandler handler);
        void add_HTMLText(CIODSEvents_HTMLTextEventHandler handler);
        void remove_HTMLText(CIODSEvents_HTMLTextEventHandler handler);
        void add_HTMLMark(CIODSEvents_HTMLMarkEventHandler handler);
        void remove_HTMLMark(CIODSEvents_HTMLMarkEventHandler handler);
    }
}
