/*
 * Raise reaches only the sinks advised on the connection point of the matching source interface,
 * in the order they were advised, so a handler prints only while its sink stays advised.
 */
using System;
using GARRETRA;
using Stubs;

// Subscribes to events of the stand-in COM server through the X_Event interfaces, has the server raise
// them, removes a handler, raises again and disposes the providers.
ComServer server = new ComServer(typeof(CIDataServiceEvents), typeof(CILibrefEvents), typeof(CILanguageEvents_1_1), typeof(CIODSEvents));

// Events caches by interface type, so a second call for the same type returns this same provider.
CIDataServiceEvents_Event dataService = server.Events<CIDataServiceEvents_Event>();
CILibrefEvents_Event libref = server.Events<CILibrefEvents_Event>();
CILanguageEvents_1_1_Event language = server.Events<CILanguageEvents_1_1_Event>();
CIODSEvents_Event ods = server.Events<CIODSEvents_Event>();

// Kept in a variable because removal needs this same delegate; the lambdas added inline below
// can't be removed later.
CIDataServiceEvents_LibraryAssignEventHandler assigned = libname => Console.WriteLine($"LibraryAssign({libname})");
dataService.add_LibraryAssign(assigned);
libref.add_MemberRename((oldpath, oldname, newpath, newname) => Console.WriteLine($"MemberRename({oldpath}, {oldname}, {newpath}, {newname})"));
language.add_SubmitComplete(code => Console.WriteLine($"SubmitComplete({code})"));
language.add_GlobalstmtError(statement => Console.WriteLine($"GlobalstmtError({statement})"));
ods.add_Output((level, number, name, label, path) => Console.WriteLine($"Output({level}, {number}, {name}, {label}, {path})"));

void RaiseAll()
{
    server.Raise<CIDataServiceEvents>(sink => sink.LibraryAssign("SALES"));
    server.Raise<CILibrefEvents>(sink => sink.MemberRename("/data", "q1", "/archive", "q1_2024"));
    server.Raise<CILanguageEvents_1_1>(sink => sink.SubmitComplete(4));
    // Both language events go through CILanguageEvents_1_1, so they reach the same advised sinks.
    server.Raise<CILanguageEvents_1_1>(sink => sink.GlobalstmtError("LIBNAME"));
    server.Raise<CIODSEvents>(sink => sink.Output(1, 2, "Print", "Summary", "/out/summary.html"));
}

RaiseAll();
Console.WriteLine("-- LibraryAssign handler removed");
dataService.remove_LibraryAssign(assigned);
RaiseAll();

foreach (object provider in new object[] { dataService, libref, language, ods })
{
    ((IDisposable)provider).Dispose();
}
// Adds the sink counts of the three source interfaces other than CIDataServiceEvents.
Console.WriteLine($"-- disposed; sinks still advised: {server.Advised<CILibrefEvents>() + server.Advised<CILanguageEvents_1_1>() + server.Advised<CIODSEvents>()}");
// Prints only for sinks still advised, as counted just above.
RaiseAll();
