using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Infragistics.Olap.Data;

namespace Infragistics.Olap.Xmla.Sap
{
    /// <summary>
    /// Command that is generating MDX queries that correspond to properly working with SAP.
    /// </summary>
    public class XmlaSapCommand : XmlaCommand
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="connection">Connection associated with this command.</param>
        public XmlaSapCommand(XmlaSapConnection connection)
            : base(connection)
        {
        }

        /// <summary>
        /// Executes command on the connection.
        /// </summary>
        /// <param name="query">Query to execute.</param> 
        /// <param name="connection">Connection to use.</param>
        public override void ExecuteCommandAsync(IQuery query, XmlaConnection connection)
        {
            // The text is built before the cancellation check so the early-exit path below still
            // sees a fully formed query; building it has no side effects on the connection.
            var commandText = GenerateCommand(query);

            // Check for cancellation before potentially doing webclient call on Silverlight.
            if (CancelPending || (query.ColumnAxis == null && query.RowAxis == null))
            {
                // A query with neither column nor row axis, or a pending cancel, completes with a
                // null result and no error instead of reaching the server, so listeners still get
                // exactly one completion.
                OnXmlaServiceExecuteCompleted(new RequestCompletedEventArgs<ExecuteResponseResult>(null, null, false, query));

                return;
            }
            
            var client = connection.GetXmlaSoapWebClient<ExecuteResponseResult>();

            // The handler is attached before the request starts so a fast completion cannot be
            // missed.
            client.RequestCompleted += XmlaServiceExecuteCompleted;

            var method = new XmlaSoapMethodExecute(commandText);

            client.RequestAsync(method, query);
        }

        /// <summary>
        /// Generate SAP MDX command that does Drilldown. 
        /// </summary>
        /// <param name="query">Query object that contains drilldown to generate query for.</param>
        /// <returns>MDX command text.</returns>
        private static string GenerateCommand(IQuery query)
        {
            // The result has the form "SELECT <cols> ON COLUMNS, <rows> ON ROWS FROM [cube] WHERE
            // <slicer>", optionally prefixed by a WITH clause that RenderSliceSets inserts at
            // position 0.
            var commandText = new StringBuilder("SELECT ");
            if (query.ColumnAxis != null)
            {
                commandText.Append(" NON EMPTY ");
                if (query.ColumnAxis.Sets != null)
                {
                    // If columns set is a measureset, remove the "NON EMPTY " phrase.
                    var measureSet = query.ColumnAxis.Sets.OfType<IMeasureSet>().FirstOrDefault();
                    if (measureSet != null)
                    {
                        // NON EMPTY was appended just above, so trimming exactly its length from
                        // the end removes it again; an axis holding any measure set is rendered
                        // without NON EMPTY.
                        commandText.Remove(commandText.Length - " NON EMPTY ".Length, " NON EMPTY ".Length);
                    }

                    RenderSets(commandText, query.ColumnAxis.Sets);
                }

                // Every axis asks for CHILDREN_CARDINALITY and PARENT_UNIQUE_NAME so the grid can
                // tell which members can be expanded and where they belong.
                commandText.Append(" DIMENSION PROPERTIES CHILDREN_CARDINALITY,PARENT_UNIQUE_NAME");
                commandText.Append(" ON COLUMNS ");
            }

            if (query.RowAxis != null)
            {
                if (query.ColumnAxis != null)
                {
                    commandText.Append(",");
                }

                commandText.Append(" NON EMPTY ");

                if (query.RowAxis.Sets != null)
                {
                    // If rows set is a measureset, remove the "NON EMPTY " phrase.
                    var measureSet = query.RowAxis.Sets.OfType<IMeasureSet>().FirstOrDefault();
                    if (measureSet != null)
                    {
                        // Same trim as for columns; it runs before RenderSets so the removed text
                        // is still the trailing NON EMPTY.
                        commandText.Remove(commandText.Length - " NON EMPTY ".Length, " NON EMPTY ".Length);
                    }
                }

                if (query.RowAxis.Sets != null)
                {
                    RenderSets(commandText, query.RowAxis.Sets);
                }

                commandText.Append(" DIMENSION PROPERTIES CHILDREN_CARDINALITY,PARENT_UNIQUE_NAME");

                // With no column axis the row sets become the first axis, since an MDX query
                // cannot have ROWS without COLUMNS.
                if (query.ColumnAxis == null)
                {
                    commandText.Append(" ON COLUMNS ");
                }
                else
                {
                    commandText.Append(" ON ROWS ");
                }
            }
            commandText.Append(" FROM ");

            commandText.Append("[");
            // The cube name is wrapped in brackets as is, so a name containing "]" would produce
            // invalid MDX.
            commandText.Append(query.Cube.Name);
            commandText.Append("]");

            // A slicer with no sets adds no WHERE clause at all, rather than an empty one.
            if (query.SlicerAxis != null && query.SlicerAxis.Sets != null && query.SlicerAxis.Sets.Count > 0)
            {
                commandText.Append(" WHERE ");

                RenderSliceSets(commandText, query.SlicerAxis.Sets);
            }

            return commandText.ToString();
        }

        /// <summary>
        /// Translates the csQuerySet into a query statement. 
        /// </summary>
        /// <param name="commandText">Final querry string representation.</param>
        /// <param name="sets">The query sets.</param>
        private static void RenderSliceSets(StringBuilder commandText, ReadOnlyCollection<IQuerySet> sets)
        {
            bool needsComma = false;
            var withClause = new StringBuilder();

            // Several slicer sets form one tuple in parentheses, e.g. "(A,B)"; a single set is
            // written bare.
            if (sets.Count > 1)
            {
                commandText.Append("(");
            }

            for (int i = 0; i < sets.Count; i++)
            {
                var querySet = sets[i];
                if (needsComma)
                {
                    commandText.Append(",");
                }

                RenderSliceSet(commandText, withClause, querySet, i);

                needsComma = true;
            }

            if (sets.Count > 1)
            {
                commandText.Append(")");
            }

            if (withClause.Length > 0)
            {
                // The WITH clause must precede SELECT, so it is inserted at the very start of the
                // whole command; the two inserts run in reverse so "WITH " ends up first.
                commandText.Insert(0, withClause.ToString());
                commandText.Insert(0, "WITH ");
            }           
        }

        /// <summary>
        /// Translates the csQuerySet into a query statement. 
        /// </summary>
        /// <param name="commandText">Final querry string representation.</param>
        /// <param name="withClause">WITH part of the statement.</param>
        /// <param name="set"> Query set to convert into a statement.</param>
        /// <param name="setIndex">Index of query set in the collection.</param>
        private static void RenderSliceSet(StringBuilder commandText, StringBuilder withClause, IQuerySet set, int setIndex)
        {
            bool needsComma = false;
            int aggindex = 1;

            // Slicer sets are assumed to be member sets; any other set type throws
            // InvalidCastException here.
            var memberSet = (IMemberSet)set;

            foreach (var tuple in memberSet.Tuples)
            {
                if (needsComma && tuple.Members.Count > 0)
                {
                    commandText.Append(",");
                }

                // Tuples with no members write nothing and do not set needsComma, so they leave no
                // stray commas.
                if (tuple.Members.Count > 0)
                {
                    if (tuple.Members.Count == 1)
                    {
                        RenderMember(commandText, tuple.Members[0]);
                    }
                    else if (tuple.Members.Count > 1)
                    {
                        // The first two dot-separated parts of the first member's unique name
                        // become the prefix of the calculated member; a unique name with fewer
                        // than two parts throws, and dots inside brackets are split too.
                        var uniqueNameParts = tuple.Members[0].UniqueName.Split('.');
                        // Example: setIndex 0 and aggindex 1 on "[Dim].[Hier].[X]" give
                        // "[Dim].[Hier].[Set0_1]"; the two indices keep names unique across sets
                        // and tuples.
                        string generatedName = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.{1}.[Set{2}_{3}]", uniqueNameParts[0], uniqueNameParts[1], setIndex, aggindex);
                        aggindex++;

                        // Several members in one slicer tuple are collapsed into one calculated
                        // member that aggregates them, since a slicer can name only one member per
                        // hierarchy.
                        withClause.Append("MEMBER ");
                        withClause.Append(generatedName);
                        withClause.Append(" AS ");
                        withClause.Append("Aggregate");
                        withClause.Append("(");
                        withClause.Append("{");
                        RenderMembersList(withClause, tuple.Members);
                        withClause.Append("}");
                        withClause.Append(")");

                        commandText.Append(generatedName);
                    }

                    needsComma = true;
                }
            }
        }

        /// <summary>
        /// Translates the member into a query statement. 
        /// </summary>
        /// <param name="commandText">Final querry string representation.</param>
        /// <param name="member">Current member to convert into a statement.</param>
        private static void RenderMember(StringBuilder commandText, IMember member)
        {
            var memberText = new StringBuilder();
            memberText.Append("{");

            // An expanded member with a level name is written as a DrilldownLevel of that level
            // instead of its own unique name.
            if (member.LevelName != null && member.Members.Count > 0)
            {
                // If the member is "grown up" we need to do drilldown level.
                memberText.Append("DrilldownLevel");
                memberText.Append("(");
                memberText.Append(member.LevelName);
                memberText.Append(")");
            }
            else
            {
                memberText.Append(member.UniqueName);
            }

            memberText.Append("}");

            RenderMembers(memberText, member.Members);

            commandText.Append(memberText);
        }

        /// <summary>
        /// Renders next level of members in case this member was expanded.
        /// </summary>
        /// <param name="commandText">Text for statement.</param>
        /// <param name="members">Members collection.</param>
        private static void RenderMembers(StringBuilder commandText, System.Collections.Generic.ICollection<IMember> members)
        {
            if (members != null && members.Count > 0)
            {
                System.Collections.Generic.List<IMember> subMembers = new System.Collections.Generic.List<IMember>();

                // The existing text is wrapped from the front, so each expanded level nests one
                // more DrilldownMember around the previous expression.
                commandText.Insert(0, "{");
                commandText.Insert(0, "(");
                commandText.Insert(0, "DrilldownMember");

                commandText.Append("}");
                commandText.Append(",");
                commandText.Append("{");

                bool needsComma = false;
                foreach (var submember in members)
                {
                    if (needsComma)
                    {
                        commandText.Append(",");
                    }

                    commandText.Append(submember.UniqueName);

                    // Children of all members at this level are gathered and rendered in the next
                    // recursion, one level per call; recursion stops at the first empty level.
                    subMembers.AddRange(submember.Members);

                    needsComma = true;
                }

                commandText.Append("}");
                commandText.Append(")");

                RenderMembers(commandText, subMembers);
            }
        }

        /// <summary>
        /// Translates the csQuerySet into a query statement. 
        /// </summary>
        /// <param name="commandText">Final querry string representation.</param>
        /// <param name="sets">The query sets.</param>
        private static void RenderSets(StringBuilder commandText, ReadOnlyCollection<IQuerySet> sets)
        {
            bool needsComma = false;
            bool needsCrossJoin = true;
            bool addEndParentheses = false;
            var resultSet = new StringBuilder();

            foreach (var set in sets)
            {
                if (needsComma)
                {
                    if (needsCrossJoin)
                    {
                        // From the second set on the whole result is wrapped in a single
                        // CrossJoin(...); the closing parenthesis is added once after the loop,
                        // giving CrossJoin(A,B,C) for three sets.
                        resultSet.Insert(0, "(");
                        resultSet.Insert(0, "CrossJoin");
                        needsCrossJoin = false;
                        addEndParentheses = true;
                    }

                    resultSet.Append(",");
                }

                // Sets that are neither member nor measure sets write nothing, yet a comma is
                // still emitted for them.
                var memberSet = set as IMemberSet;
                if (memberSet != null)
                {
                    RenderSet(resultSet, memberSet);
                }
                else
                {
                    var measureSet = set as IMeasureSet;
                    if (measureSet != null)
                    {
                        RenderMeasureSet(resultSet, measureSet);
                    }
                }

                needsComma = true;
            }

            if (addEndParentheses)
            {
                resultSet.Append(")");
            }

            commandText.Append(resultSet);
        }
 
        /// <summary>
        /// Translates the csMeasureSet into a query statement.
        /// </summary>
        /// <param name="commandText">Final querry string representation.</param>
        /// <param name="set">The MeasureSet to convert into a statement.</param>
        private static void RenderMeasureSet(StringBuilder commandText, IMeasureSet set)
        {
            if (set != null)
            {
                if (set.Measures.Count > 0)
                {
                    bool needsComma = false;
                    commandText.Append("Hierarchize").Append("(");
                    commandText.Append("{");

                    foreach (var toRender in set.Measures)
                    {
                        if (needsComma)
                        {
                            commandText.Append(",");
                        }

                        RenderMeasure(commandText, toRender);

                        needsComma = true;
                    }

                    commandText.Append("}");
                    commandText.Append(")");
                }
            }
        }

        /// <summary>
        /// Translates the Measure into a query statement. 
        /// </summary>
        /// <param name="commandText">Final querry string representation.</param>
        /// <param name="measure">The Measure to convert into a statement.</param>
        private static void RenderMeasure(StringBuilder commandText, IMeasure measure)
        {
            commandText.Append(measure.UniqueName);
        }
        
        /// <summary>
        /// Translates the csMemberSet into a query statement. 
        /// </summary>
        /// <param name="commandText">Final querry string representation.</param>
        /// <param name="set">The MemberSet to convert into a statement.</param>
        private static void RenderSet(StringBuilder commandText, IMemberSet set)
        {
            if (set != null && set.Tuples != null && set.Tuples.Count > 0)
            {
                // When parents are not in front, an extra outer Hierarchize(...,POST) is added so
                // children come before their parents.
                if (!set.ParentInFront)
                {
                    commandText.Append("Hierarchize").Append("(");
                }

                commandText.Append("Hierarchize").Append("(");

                if (set.ExceptMembers.Count > 0)
                {
                    commandText.Append("Except");
                    commandText.Append("(");
                }

                // Several tuples are joined by the set union operator, e.g. "A+B", into one set.
                bool needsPlus = false;
                foreach (var tuple in set.Tuples)
                {
                    if (needsPlus)
                    {
                        commandText.Append("+");
                    }

                    commandText.Append("AddCalculatedMembers").Append("(");
                    RenderTuple(commandText, tuple);
                    commandText.Append(")");

                    needsPlus = true;
                }

                // Excluded members, and all their expanded descendants, are the second argument of
                // the Except opened above.
                if (set.ExceptMembers.Count > 0)
                {
                    commandText.Append(",");
                    commandText.Append("{");
                    RenderMembersList(commandText, set.ExceptMembers);
                    commandText.Append("}");
                    commandText.Append(")");
                }

                commandText.Append(")");
                
                if (!set.ParentInFront)
                {
                    commandText.Append(",");
                    commandText.Append("POST");
                    commandText.Append(")");
                }
            }
        }

        /// <summary>
        /// Renders a flat, comma separated list of the members and all their expanded descendants.
        /// </summary>
        /// <param name="commandText">Text to add the list into.</param>
        /// <param name="members">Members list.</param>
        private static void RenderMembersList(StringBuilder commandText, System.Collections.Generic.ICollection<IMember> members)
        {
            // Members are written breadth first: all members of one level, then all their
            // children, and so on, as one flat list.
            if (members != null && members.Count > 0)
            {
                System.Collections.Generic.List<IMember> subMembers = new System.Collections.Generic.List<IMember>();
                bool needsComma = false;

                foreach (var member in members)
                {
                    if (needsComma)
                    {
                        commandText.Append(",");
                    }

                    commandText.Append(member.UniqueName);

                    subMembers.AddRange(member.Members);

                    needsComma = true;
                }

                RenderMembersList(commandText, subMembers);
            }
        }

        /// <summary>
        /// Translates the csTuple into a query statement.
        /// </summary>
        /// <param name="commandText">Final querry string representation.</param>
        /// <param name="tuple">The tuple to convert into a statement.</param>
        private static void RenderTuple(StringBuilder commandText, ITuple tuple)
        {
            bool needsComma = false;
            commandText.Append("{");
            foreach (var member in tuple.Members)
            {
                if (needsComma)
                {
                    commandText.Append(",");
                }

                // A member with expanded children is drilled recursively, limited to itself plus
                // every expanded descendant, so only expanded branches show their children.
                if (member.Members.Count > 0)
                {
                    commandText.Append("DrilldownMember");
                    commandText.Append("(");
                    commandText.Append("{");
                    commandText.Append(member.UniqueName);
                    commandText.Append("}");
                    commandText.Append(",");
                    commandText.Append("{");
                    commandText.Append(member.UniqueName);
                    RenderNextLevelMembers(commandText, member);
                    commandText.Append("}");
                    commandText.Append(",");
                    commandText.Append("RECURSIVE");
                    commandText.Append(")");
                }
                else
                {
                    commandText.Append(member.UniqueName);
                }

                needsComma = true;
            }

            commandText.Append("}");
        }

        /// <summary>
        /// Translates the member's next level's to an MDX query statement. 
        /// </summary>
        /// <param name="commandText">Final querry string representation.</param>
        /// <param name="member">Current member to convert into a statement.</param>
        private static void RenderNextLevelMembers(StringBuilder commandText, IMember member)
        {
            foreach (var child in member.Members)
            {
                // Only descendants that themselves have children are listed, because they are the
                // ones to drill into; leaves appear through the drilldown of their parent.
                if (child.Members.Count > 0)
                {
                    commandText.Append(",");
                    commandText.Append(child.UniqueName);
                    RenderNextLevelMembers(commandText, child);
                }
            }
        }

        /// <summary>
        /// Raised when Xmla service request is completed.
        /// </summary>
        private void XmlaServiceExecuteCompleted(object sender, RequestCompletedEventArgs<ExecuteResponseResult> e)
        {
            OnXmlaServiceExecuteCompleted(e);
        }
    }
}
