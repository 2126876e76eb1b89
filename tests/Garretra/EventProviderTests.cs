/*
 * Drives the GARRETRA event interfaces through a stub ComServer. Events<T> gives the object whose
 * add_ and remove_ methods subscribe handlers, and Raise<T> calls the source interface as the
 * server would. Each handler writes a line to the shared log, so the order and the arguments can
 * be compared. Advised<T> counts the connections the server holds and Lookups counts how often it
 * was queried, so the later tests can check when subscription, removal, disposal and re-adding
 * connect and disconnect.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GARRETRA;
using Stubs;
using Xunit;

namespace Tests.Garretra
{
    public class EventProviderTests
    {
        /// <summary>
        /// xunit creates a new test-class instance for each test, so the log starts empty every
        /// time.
        /// </summary>
        private readonly List<string> log = new List<string>();

        /// <summary>
        /// This server supports all six source interfaces; the last test builds one that supports
        /// only one.
        /// </summary>
        private static ComServer Server()
        {
            return new ComServer(typeof(CIDataServiceEvents), typeof(CIDataServiceMemEvents), typeof(CILanguageEvents),
                typeof(CILanguageEvents_1_1), typeof(CILibrefEvents), typeof(CIODSEvents));
        }

        private void Log(params object[] parts)
        {
            // Joins the parts with spaces, so numbers appear in their ToString form.
            log.Add(string.Join(" ", parts));
        }

        [Fact]
        public void DataServiceEventsReachHandlers()
        {
            ComServer server = Server();
            CIDataServiceEvents_Event events = server.Events<CIDataServiceEvents_Event>();
            events.add_LibraryAssign(l => Log("assign", l));
            events.add_LibraryDeassign(l => Log("deassign", l));
            server.Raise<CIDataServiceEvents>(s => s.LibraryAssign("WORK"));
            server.Raise<CIDataServiceEvents>(s => s.LibraryDeassign("SALES"));
            // Handlers run in the order the events are raised, and their arguments pass through
            // unchanged.
            Assert.Equal(new[] { "assign WORK", "deassign SALES" }, log);
        }

        [Fact]
        public void DataServiceMemEventsReachHandlers()
        {
            ComServer server = Server();
            CIDataServiceMemEvents_Event events = server.Events<CIDataServiceMemEvents_Event>();
            events.add_MemberCreate((l, m) => Log("create", l, m));
            events.add_MemberDelete((l, m) => Log("delete", l, m));
            events.add_MemberReplace((l, m) => Log("replace", l, m));
            events.add_MemberRename((l, m) => Log("rename", l, m));
            server.Raise<CIDataServiceMemEvents>(s => { s.MemberCreate("L", "a"); s.MemberDelete("L", "b"); s.MemberReplace("L", "c"); s.MemberRename("L", "d"); });
            Assert.Equal(new[] { "create L a", "delete L b", "replace L c", "rename L d" }, log);
        }

        [Fact]
        public void LanguageEventsReachHandlers()
        {
            ComServer server = Server();
            CILanguageEvents_Event events = server.Events<CILanguageEvents_Event>();
            events.add_ProcStart(n => Log("start", n));
            events.add_SubmitComplete(n => Log("submit", n));
            events.add_ProcComplete(n => Log("complete", n));
            events.add_DatastepStart(() => Log("dsstart"));
            events.add_DatastepComplete(() => Log("dscomplete"));
            events.add_StepError(() => Log("error"));
            // SubmitComplete carries an int, while the step events carry no arguments.
            server.Raise<CILanguageEvents>(s => { s.ProcStart("MEANS"); s.SubmitComplete(3); s.ProcComplete("MEANS"); s.DatastepStart(); s.DatastepComplete(); s.StepError(); });
            Assert.Equal(new[] { "start MEANS", "submit 3", "complete MEANS", "dsstart", "dscomplete", "error" }, log);
        }

        [Fact]
        public void Language_1_1EventsReachHandlers()
        {
            ComServer server = Server();
            CILanguageEvents_1_1_Event events = server.Events<CILanguageEvents_1_1_Event>();
            events.add_ProcStart(n => Log("start", n));
            events.add_SubmitComplete(n => Log("submit", n));
            events.add_ProcComplete(n => Log("complete", n));
            events.add_DatastepStart(() => Log("dsstart"));
            events.add_DatastepComplete(() => Log("dscomplete"));
            events.add_StepError(() => Log("error"));
            // Only the 1_1 interface has the two global-statement events; the negative
            // SubmitComplete value passes through as is.
            events.add_GlobalstmtComplete(n => Log("global", n));
            events.add_GlobalstmtError(n => Log("globalerror", n));
            server.Raise<CILanguageEvents_1_1>(s => { s.ProcStart("SQL"); s.SubmitComplete(-1); s.ProcComplete("SQL"); s.DatastepStart(); s.DatastepComplete(); s.StepError(); s.GlobalstmtComplete("LIBNAME"); s.GlobalstmtError("OPTIONS"); });
            Assert.Equal(new[] { "start SQL", "submit -1", "complete SQL", "dsstart", "dscomplete", "error", "global LIBNAME", "globalerror OPTIONS" }, log);
        }

        [Fact]
        public void LibrefEventsReachHandlers()
        {
            ComServer server = Server();
            CILibrefEvents_Event events = server.Events<CILibrefEvents_Event>();
            events.add_MemberCreate((p, n) => Log("create", p, n));
            events.add_MemberDelete((p, n) => Log("delete", p, n));
            // Rename carries both the old and the new path and name, four arguments.
            events.add_MemberRename((op, on, np, nn) => Log("rename", op, on, np, nn));
            events.add_MemberReplace((p, n) => Log("replace", p, n));
            server.Raise<CILibrefEvents>(s => { s.MemberCreate("/d", "a"); s.MemberDelete("/d", "b"); s.MemberRename("/d", "c", "/e", "f"); s.MemberReplace("/d", "g"); });
            Assert.Equal(new[] { "create /d a", "delete /d b", "rename /d c /e f", "replace /d g" }, log);
        }

        [Fact]
        public void OdsEventsReachHandlers()
        {
            ComServer server = Server();
            CIODSEvents_Event events = server.Events<CIODSEvents_Event>();
            events.add_Hierarchy((l, s) => Log("hier", l, s));
            events.add_HierarchyClose(l => Log("hierclose", l));
            events.add_Directory((l, n, f, s, t) => Log("dir", l, n, f, s, t));
            events.add_DirectoryClose((l, n) => Log("dirclose", l, n));
            events.add_HTMLFileOpen((t, n, p) => Log("open", t, n, p));
            events.add_HTMLAnchor((l, n, f, s, t) => Log("anchor", l, n, f, s, t));
            events.add_HTMLFileClose((t, n, p) => Log("close", t, n, p));
            events.add_Output((l, n, s, t, p) => Log("output", l, n, s, t, p));
            events.add_HTMLText(t => Log("text", t));
            events.add_HTMLMark(m => Log("mark", m));
            server.Raise<CIODSEvents>(s =>
            {
                // These events mix int and string arguments, and each must arrive in its own
                // position.
                s.Hierarchy(1, "h"); s.HierarchyClose(1); s.Directory(2, 3, 4, "n", "l"); s.DirectoryClose(2, 3); s.HTMLFileOpen(5, "f", "/p");
                s.HTMLAnchor(6, 7, 8, "a", "b"); s.HTMLFileClose(5, "f", "/p"); s.Output(9, 10, "o", "t", "/q"); s.HTMLText("x"); s.HTMLMark("m");
            });
            Assert.Equal(new[] { "hier 1 h", "hierclose 1", "dir 2 3 4 n l", "dirclose 2 3", "open 5 f /p", "anchor 6 7 8 a b", "close 5 f /p", "output 9 10 o t /q", "text x", "mark m" }, log);
        }

        [Fact]
        public void RemoveDetachesOnlyTheFirstMatchingSubscription()
        {
            ComServer server = Server();
            CILibrefEvents_Event libref = server.Events<CILibrefEvents_Event>();
            CIODSEvents_Event ods = server.Events<CIODSEvents_Event>();
            CILibrefEvents_MemberCreateEventHandler created = (p, n) => Log("create", n);
            CIODSEvents_HTMLTextEventHandler text = t => Log("text", t);
            // The same delegate is added twice, so one removal leaves one subscription and each
            // raise logs once.
            libref.add_MemberCreate(created);
            libref.add_MemberCreate(created);
            ods.add_HTMLText(text);
            ods.add_HTMLText(text);
            libref.remove_MemberCreate(created);
            ods.remove_HTMLText(text);
            server.Raise<CILibrefEvents>(s => s.MemberCreate("/d", "a"));
            server.Raise<CIODSEvents>(s => s.HTMLText("x"));
            Assert.Equal(new[] { "create a", "text x" }, log);
            // The second removal takes the last subscription, after which neither interface has a
            // connection left.
            libref.remove_MemberCreate(created);
            ods.remove_HTMLText(text);
            server.Raise<CILibrefEvents>(s => s.MemberCreate("/d", "b"));
            server.Raise<CIODSEvents>(s => s.HTMLText("y"));
            Assert.Equal(2, log.Count);
            Assert.Equal(0, server.Advised<CILibrefEvents>() + server.Advised<CIODSEvents>());
        }

        [Fact]
        public void LastRemovalReleasesAndNextAddLooksUpAgain()
        {
            ComServer server = Server();
            CIDataServiceMemEvents_Event events = server.Events<CIDataServiceMemEvents_Event>();
            CIDataServiceMemEvents_MemberDeleteEventHandler deleted = (l, m) => Log("delete", m);
            // Subscribing and then removing the only handler costs one lookup.
            events.add_MemberDelete(deleted);
            events.remove_MemberDelete(deleted);
            Assert.Equal(1, server.Lookups);
            // Removing a handler that is no longer subscribed throws nothing, and the next add
            // after the last removal looks the server up again.
            events.remove_MemberDelete(deleted);
            events.add_MemberDelete(deleted);
            Assert.Equal(2, server.Lookups);
            server.Raise<CIDataServiceMemEvents>(s => s.MemberDelete("L", "a"));
            Assert.Equal(new[] { "delete a" }, log);
        }

        [Fact]
        public void DisposeDetachesEverySubscription()
        {
            ComServer server = Server();
            CILanguageEvents_Event language = server.Events<CILanguageEvents_Event>();
            CIODSEvents_Event ods = server.Events<CIODSEvents_Event>();
            language.add_ProcStart(n => Log("start", n));
            language.add_StepError(() => Log("error"));
            ods.add_HTMLMark(m => Log("mark", m));
            CIDataServiceEvents_Event data = server.Events<CIDataServiceEvents_Event>();
            CILibrefEvents_Event libref = server.Events<CILibrefEvents_Event>();
            data.add_LibraryAssign(l => Log("assign", l));
            libref.add_MemberCreate((p, n) => Log("create", p, n));
            ((IDisposable)language).Dispose();
            ((IDisposable)ods).Dispose();
            ((IDisposable)data).Dispose();
            ((IDisposable)libref).Dispose();
            // Disposing each event object drops every connection it held, across several events
            // and interfaces.
            Assert.Equal(0, server.Advised<CILanguageEvents>() + server.Advised<CIODSEvents>()
                + server.Advised<CIDataServiceEvents>() + server.Advised<CILibrefEvents>());
            server.Raise<CILanguageEvents>(s => { s.ProcStart("P"); s.StepError(); });
            server.Raise<CIODSEvents>(s => s.HTMLMark("m"));
            server.Raise<CIDataServiceEvents>(s => s.LibraryAssign("WORK"));
            server.Raise<CILibrefEvents>(s => s.MemberCreate("/d", "a"));
            Assert.Empty(log);
            // Subscribing after disposal connects again and delivers events.
            ods.add_HTMLMark(m => Log("mark", m));
            server.Raise<CIODSEvents>(s => s.HTMLMark("again"));
            Assert.Equal(new[] { "mark again" }, log);
        }

        [Fact]
        public void AddFailsWithTheContainersErrorWhenItLacksTheInterface()
        {
            // This server supports only CILanguageEvents, so subscribing to the 1_1 events fails.
            // The error's HResult is passed on unchanged, and no connection remains.
            ComServer server = new ComServer(typeof(CILanguageEvents));
            CILanguageEvents_1_1_Event events = server.Events<CILanguageEvents_1_1_Event>();
            COMException error = Assert.Throws<COMException>(() => events.add_ProcStart(n => Log("start", n)));
            Assert.Equal(unchecked((int)0x80040200), error.HResult);
            Assert.Equal(0, server.Advised<CILanguageEvents>());
        }
    }
}
