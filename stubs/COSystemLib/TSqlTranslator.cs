// Part of the COSystemLib stand-in: turns the T-SQL that ObteLix.O2O gives into MariaDB's.
// Only the constructs that the library's inline SQL uses; it is not a general translator. The
// text is parsed with ScriptDom; MariaDB text is written from the token stream, with the
// fragments that need it (functions, CAST/CONVERT, string "+", TOP, CTEs, IF, DECLARE, ...)
// written from the syntax tree. A text that the parser rejects runs unchanged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace COSystemLib
{
    internal static class TSqlTranslator
    {
        public static string Translate(string sql)
        {
            return Translate(sql, null);
        }

        /// <summary>
        /// boundNames: the parameters bound with the text. A DECLAREd variable becomes the MariaDB
        /// user variable of the same name, so a batch that declares one of them is refused, as
        /// SQL Server refuses it (error 134), instead of having the parameter's value put in its
        /// place.
        /// </summary>
        public static string Translate(string sql, IEnumerable<string> boundNames)
        {
            if (string.IsNullOrWhiteSpace(sql))
            {
                return sql;
            }
            IList<ParseError> errors;
            TSqlFragment script;
            using (var reader = new StringReader(sql))
            {
                script = new TSql170Parser(true).Parse(reader, out errors);
            }
            if (errors.Count > 0 || !(script is TSqlScript))
            {
                return sql;
            }
            try
            {
                return new Batch((TSqlScript)script).Render(boundNames);
            }
            catch (NotSupportedException)
            {
                return sql;
            }
        }

        private sealed class Batch : TSqlFragmentVisitor
        {
            private readonly TSqlScript script;
            private readonly IList<TSqlParserToken> tokens;
            // Fragments written in their own way, by their first token; the longest one that fits
            // the range being written wins.
            private readonly Dictionary<int, List<KeyValuePair<TSqlFragment, Func<string>>>> special =
                new Dictionary<int, List<KeyValuePair<TSqlFragment, Func<string>>>>();
            private readonly Dictionary<int, string> tokenText = new Dictionary<int, string>();
            private readonly HashSet<TSqlFragment> active = new HashSet<TSqlFragment>();
            // Declared scalar variables and the MariaDB type their values are cast to.
            private readonly Dictionary<string, string> variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            private readonly HashSet<string> tableVariables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            private bool hasReturn;
            private bool hasGroupConcat;
            private string rowCount; // the LIMIT of SET ROWCOUNT n; null when off

            public Batch(TSqlScript script)
            {
                this.script = script;
                tokens = script.ScriptTokenStream;
                script.Accept(this);
            }

            public string Render(IEnumerable<string> boundNames)
            {
                string clash = (boundNames ?? Enumerable.Empty<string>()).Select(n => n.Trim())
                    .FirstOrDefault(n => variables.ContainsKey(n) || tableVariables.Contains(n));
                if (clash != null)
                {
                    return "BEGIN NOT ATOMIC SIGNAL SQLSTATE '42000' SET MESSAGE_TEXT = 'The variable name ''"
                        + clash.Replace("'", "''").Replace("\\", "\\\\") + "'' has already been declared. Variable names must be unique within a query batch or stored procedure.'; END";
                }
                var statements = Flatten(script.Batches.SelectMany(b => b.Statements)).ToList();
                var output = new List<string>();
                if (hasGroupConcat)
                {
                    // T-SQL's FOR XML PATH has no length limit; GROUP_CONCAT cuts at 1024 by default.
                    output.Add("SET SESSION group_concat_max_len = 1073741824");
                }
                if (hasReturn)
                {
                    // RETURN ends the batch: the whole batch becomes one block that RETURN leaves.
                    output.Add("BEGIN NOT ATOMIC batch: BEGIN\n" + Block(statements) + "\nEND batch; END");
                }
                else
                {
                    foreach (TSqlStatement statement in statements)
                    {
                        foreach (string text in Statement(statement))
                        {
                            output.Add(statement is IfStatement ? "BEGIN NOT ATOMIC " + text + "; END" : text);
                        }
                    }
                }
                return string.Join(";\n", output);
            }

            // ---- statements ------------------------------------------------------------------

            /// <summary>
            /// BEGIN … END only groups statements in T-SQL.
            /// </summary>
            private static IEnumerable<TSqlStatement> Flatten(IEnumerable<TSqlStatement> statements)
            {
                return statements.SelectMany(s => s is BeginEndBlockStatement
                    ? Flatten(((BeginEndBlockStatement)s).StatementList.Statements) : new[] { s });
            }

            private string Block(IEnumerable<TSqlStatement> statements)
            {
                return string.Join("\n", statements.SelectMany(Statement).Select(s => s + ";"));
            }

            private List<string> Statement(TSqlStatement s)
            {
                var result = new List<string>();
                switch (s)
                {
                    case DeclareVariableStatement declare:
                        foreach (DeclareVariableElement e in declare.Declarations)
                        {
                            string name = e.VariableName.Value;
                            result.Add("SET " + name + " = " + (e.Value == null ? "NULL" : Typed(name, R(e.Value))));
                        }
                        break;
                    case DeclareTableVariableStatement table:
                        string tableName = TableName(table.Body.VariableName.Value);
                        result.Add("DROP TEMPORARY TABLE IF EXISTS " + tableName);
                        result.Add("CREATE TEMPORARY TABLE " + tableName + " (" + R(table.Body.Definition) + ")");
                        break;
                    case SetVariableStatement set when set.Expression != null && set.AssignmentKind == AssignmentKind.Equals:
                        result.Add("SET " + set.Variable.Name + " = " + Typed(set.Variable.Name, R(set.Expression)));
                        break;
                    case SetRowCountStatement setRowCount:
                        string rows = R(setRowCount.NumberRows);
                        rowCount = rows == "0" ? null : rows;
                        break;
                    case SelectStatement select when select.QueryExpression is QuerySpecification query
                                                     && query.SelectElements.All(e => e is SelectSetVariable):
                        result.Add(SelectInto(query));
                        break;
                    case SelectStatement select:
                        result.Add(RS(select) + (rowCount != null && select.QueryExpression is QuerySpecification q
                            && q.TopRowFilter == null && q.ForClause == null ? " LIMIT " + rowCount : ""));
                        break;
                    case IfStatement branch:
                        // The tokens between IF and the statement: ScriptDom leaves EXISTS out of an
                        // ExistsPredicate's range.
                        result.Add("IF " + Render(branch.FirstTokenIndex + 1, branch.ThenStatement.FirstTokenIndex - 1).Trim() + " THEN\n" + Block(new[] { branch.ThenStatement })
                            + (branch.ElseStatement == null ? "" : "\nELSE\n" + Block(new[] { branch.ElseStatement }))
                            + "\nEND IF");
                        break;
                    case BeginEndBlockStatement block:
                        foreach (TSqlStatement inner in block.StatementList.Statements)
                        {
                            result.AddRange(Statement(inner));
                        }
                        break;
                    case ReturnStatement _:
                        result.Add("LEAVE batch");
                        break;
                    case UpdateStatement update:
                        result.Add(Update(update.UpdateSpecification));
                        break;
                    case DeleteStatement delete:
                        result.Add(R(delete.DeleteSpecification)
                            + (rowCount != null && delete.DeleteSpecification.FromClause == null ? " LIMIT " + rowCount : ""));
                        break;
                    default:
                        result.Add(RS(s));
                        break;
                }
                return result;
            }

            /// <summary>
            /// SELECT @v = expr FROM … assigns without a result set: SELECT expr INTO @v FROM ….
            /// </summary>
            private string SelectInto(QuerySpecification query)
            {
                var sets = query.SelectElements.Cast<SelectSetVariable>().ToList();
                if (sets.Any(e => e.AssignmentKind != AssignmentKind.Equals))
                {
                    throw new NotSupportedException();
                }
                if (query.FromClause == null && query.WhereClause == null)
                {
                    return "SET " + string.Join(", ", sets.Select(e => e.Variable.Name + " = " + Typed(e.Variable.Name, R(e.Expression))));
                }
                TSqlFragment rest = (TSqlFragment)query.FromClause ?? query.WhereClause;
                return "SELECT " + string.Join(", ", sets.Select(e => Typed(e.Variable.Name, R(e.Expression))))
                    + " INTO " + string.Join(", ", sets.Select(e => e.Variable.Name))
                    + " " + Render(rest.FirstTokenIndex, query.LastTokenIndex) + " LIMIT 1";
            }

            /// <summary>
            /// UPDATE t SET … FROM a JOIN … WHERE … (T-SQL) is MariaDB's UPDATE a JOIN … SET t.… WHERE ….
            /// </summary>
            private string Update(UpdateSpecification update)
            {
                if (update.FromClause == null)
                {
                    return R(update) + (rowCount != null ? " LIMIT " + rowCount : "");
                }
                var target = update.Target as NamedTableReference;
                if (target == null)
                {
                    throw new NotSupportedException();
                }
                string qualifier = R(target.SchemaObject.BaseIdentifier);
                var sets = new List<string>();
                foreach (SetClause clause in update.SetClauses)
                {
                    var assignment = clause as AssignmentSetClause;
                    if (assignment == null || assignment.Column == null || assignment.Variable != null
                        || assignment.AssignmentKind != AssignmentKind.Equals)
                    {
                        throw new NotSupportedException();
                    }
                    string column = R(assignment.Column);
                    if (assignment.Column.MultiPartIdentifier.Count == 1)
                    {
                        column = qualifier + "." + column;
                    }
                    sets.Add(column + " = " + R(assignment.NewValue));
                }
                return "UPDATE " + string.Join(", ", update.FromClause.TableReferences.Select(R))
                    + " SET " + string.Join(", ", sets)
                    + (update.WhereClause == null ? "" : " " + R(update.WhereClause));
            }

            private string Typed(string variable, string value)
            {
                string type;
                return variables.TryGetValue(variable, out type) && type != null ? "CAST(" + value + " AS " + type + ")" : value;
            }

            private static string TableName(string variable)
            {
                return "tmp_" + variable.TrimStart('@');
            }

            // ---- fragments -------------------------------------------------------------------

            public override void Visit(DeclareVariableElement node)
            {
                variables[node.VariableName.Value] = node.DataType == null ? null : CastType(node.DataType, 1);
            }

            public override void Visit(DeclareTableVariableBody node)
            {
                tableVariables.Add(node.VariableName.Value);
            }

            public override void Visit(ReturnStatement node)
            {
                hasReturn = true;
            }

            public override void Visit(FunctionCall node)
            {
                switch (node.FunctionName.Value.ToUpperInvariant())
                {
                    case "ISNULL":
                        Replace(node.FunctionName, () => "IFNULL");
                        break;
                    case "LEN":
                        Replace(node.FunctionName, () => "CHAR_LENGTH");
                        break;
                    case "CHARINDEX":
                        Replace(node.FunctionName, () => "LOCATE");
                        break;
                    case "GETDATE":
                        Replace(node, () => "NOW()");
                        break;
                    case "NEWID":
                        Replace(node, () => "UUID()");
                        break;
                    case "DATEDIFF":
                        Replace(node, () =>
                        {
                            string unit = DatePart(node.Parameters[0]);
                            string from = R(node.Parameters[1]), to = R(node.Parameters[2]);
                            // DATEDIFF(day, a, b) counts midnights crossed, like MariaDB's DATEDIFF(b, a).
                            return unit == "DAY" ? "DATEDIFF(" + to + ", " + from + ")" : "TIMESTAMPDIFF(" + unit + ", " + from + ", " + to + ")";
                        });
                        break;
                    case "DATEADD":
                        Replace(node, () => "DATE_ADD(" + R(node.Parameters[2]) + ", INTERVAL " + R(node.Parameters[1]) + " " + DatePart(node.Parameters[0]) + ")");
                        break;
                    case "STUFF":
                        // STUFF((SELECT ',' + x FROM … FOR XML PATH('')), 1, 1, '') lists x, comma separated.
                        QuerySpecification list;
                        List<ScalarExpression> parts;
                        if (node.Parameters.Count == 4 && node.Parameters[0] is ScalarSubquery sub
                            && (list = sub.QueryExpression as QuerySpecification) != null && list.ForClause is XmlForClause
                            && list.FromClause != null && list.SelectElements.Count == 1 && list.SelectElements[0] is SelectScalarExpression item
                            && (parts = Operands(item.Expression)).Count >= 2 && parts[0] is StringLiteral separator)
                        {
                            hasGroupConcat = true;
                            Replace(node, () =>
                            {
                                string value = parts.Count == 2 ? R(parts[1]) : "CONCAT(" + string.Join(", ", parts.Skip(1).Select(R)) + ")";
                                int last = new TSqlFragment[] { list.FromClause, list.WhereClause, list.GroupByClause, list.HavingClause }
                                    .Where(f => f != null).Max(f => f.LastTokenIndex);
                                return "(SELECT GROUP_CONCAT(" + value + " SEPARATOR " + R(separator) + ") "
                                    + Render(list.FromClause.FirstTokenIndex, last) + ")";
                            });
                        }
                        break;
                }
            }

            public override void Visit(CastCall node)
            {
                Replace(node, () => "CAST(" + R(node.Parameter) + " AS " + CastType(node.DataType, 30) + ")");
            }

            public override void Visit(ConvertCall node)
            {
                Replace(node, () =>
                {
                    string value = R(node.Parameter);
                    if (node.Style == null || !IsChar(node.DataType))
                    {
                        return "CAST(" + value + " AS " + CastType(node.DataType, 30) + ")";
                    }
                    string format;
                    switch (R(node.Style))
                    {
                        case "23": format = "%Y-%m-%d"; break;
                        case "102": format = "%Y.%m.%d"; break;
                        case "108": format = "%H:%i:%s"; break;
                        case "111": format = "%Y/%m/%d"; break;
                        case "112": format = "%Y%m%d"; break;
                        case "120": format = "%Y-%m-%d %H:%i:%s"; break;
                        case "121": format = "%Y-%m-%d %H:%i:%s.%f"; break;
                        default: throw new NotSupportedException();
                    }
                    int width = format.Replace("%Y", "yyyy").Replace("%f", "fff").Length;
                    int length = CharLength(node.DataType, 30);
                    string text = "DATE_FORMAT(" + value + ", '" + format + "')";
                    return length < width ? "LEFT(" + text + ", " + length + ")" : text;
                });
            }

            public override void Visit(BinaryExpression node)
            {
                if (node.BinaryExpressionType == BinaryExpressionType.Add && IsString(node))
                {
                    Replace(node, () => "CONCAT(" + string.Join(", ", Operands(node).Select(R)) + ")");
                }
            }

            public override void Visit(QuerySpecification node)
            {
                TopRowFilter top = node.TopRowFilter;
                if (top == null)
                {
                    return;
                }
                if (top.Percent || top.WithTies)
                {
                    throw new NotSupportedException();
                }
                ScalarExpression count = top.Expression;
                while (count is ParenthesisExpression)
                {
                    count = ((ParenthesisExpression)count).Expression;
                }
                Replace(top, () => "");
                Replace(node, () => Render(node.FirstTokenIndex, node.LastTokenIndex) + " LIMIT " + R(count));
            }

            public override void Visit(WithCtesAndXmlNamespaces node)
            {
                if (node.CommonTableExpressions.Any(IsRecursive))
                {
                    tokenText[node.FirstTokenIndex] = "WITH RECURSIVE";
                }
            }

            public override void ExplicitVisit(DeleteStatement node)
            {
                base.ExplicitVisit(node);
                InlineCtes(node.WithCtesAndXmlNamespaces, node.DeleteSpecification);
            }

            public override void ExplicitVisit(UpdateStatement node)
            {
                base.ExplicitVisit(node);
                InlineCtes(node.WithCtesAndXmlNamespaces, node.UpdateSpecification);
            }

            /// <summary>
            /// MariaDB has no WITH before DELETE/UPDATE: each use of a CTE becomes a derived table
            /// that carries the WITH clause.
            /// </summary>
            private void InlineCtes(WithCtesAndXmlNamespaces with, TSqlFragment body)
            {
                if (with == null)
                {
                    return;
                }
                var names = new HashSet<string>(with.CommonTableExpressions.Select(c => c.ExpressionName.Value), StringComparer.OrdinalIgnoreCase);
                var finder = new TableFinder();
                body.Accept(finder);
                foreach (NamedTableReference table in finder.Tables)
                {
                    SchemaObjectName name = table.SchemaObject;
                    if (name.SchemaIdentifier == null && names.Contains(name.BaseIdentifier.Value))
                    {
                        Replace(table, () => "(" + R(with) + " SELECT * FROM " + R(name.BaseIdentifier) + ") "
                            + (table.Alias != null ? R(table.Alias) : R(name.BaseIdentifier)));
                    }
                }
            }

            private sealed class TableFinder : TSqlFragmentVisitor
            {
                public readonly List<NamedTableReference> Tables = new List<NamedTableReference>();

                public override void Visit(NamedTableReference node)
                {
                    Tables.Add(node);
                }
            }

            private bool IsRecursive(CommonTableExpression cte)
            {
                for (int i = cte.QueryExpression.FirstTokenIndex; i <= cte.QueryExpression.LastTokenIndex; i++)
                {
                    TSqlParserToken t = tokens[i];
                    if ((t.TokenType == TSqlTokenType.Identifier || t.TokenType == TSqlTokenType.QuotedIdentifier)
                        && string.Equals(Unquote(t.Text), cte.ExpressionName.Value, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// "+" is a string concatenation when a side is a string literal, a cast to a character
            /// type, a string function, a character variable or itself a concatenation.
            /// </summary>
            private bool IsString(ScalarExpression e)
            {
                switch (e)
                {
                    case StringLiteral _:
                        return true;
                    case CastCall cast:
                        return IsChar(cast.DataType);
                    case ConvertCall convert:
                        return IsChar(convert.DataType);
                    case ParenthesisExpression parenthesis:
                        return IsString(parenthesis.Expression);
                    case BinaryExpression binary:
                        return binary.BinaryExpressionType == BinaryExpressionType.Add
                            && (IsString(binary.FirstExpression) || IsString(binary.SecondExpression));
                    case FunctionCall call:
                        return new[] { "REPLACE", "SUBSTRING", "LEFT", "RIGHT", "LTRIM", "RTRIM", "UPPER", "LOWER", "STUFF" }
                            .Contains(call.FunctionName.Value.ToUpperInvariant());
                    case VariableReference variable:
                        string type;
                        return variables.TryGetValue(variable.Name, out type) && type != null && type.StartsWith("CHAR", StringComparison.Ordinal);
                    default:
                        return false;
                }
            }

            /// <summary>
            /// The operands of a chain a + b + c whose result is a string (left-nested "+" included).
            /// </summary>
            private List<ScalarExpression> Operands(ScalarExpression e)
            {
                var binary = e as BinaryExpression;
                if (binary == null || binary.BinaryExpressionType != BinaryExpressionType.Add)
                {
                    return new List<ScalarExpression> { e };
                }
                List<ScalarExpression> result = Operands(binary.FirstExpression);
                result.Add(binary.SecondExpression);
                return result;
            }

            private static string DatePart(ScalarExpression part)
            {
                var column = part as ColumnReferenceExpression;
                string name = part is IdentifierLiteral ? ((IdentifierLiteral)part).Value
                    : column != null && column.MultiPartIdentifier.Count == 1 ? column.MultiPartIdentifier.Identifiers[0].Value : "";
                switch (name.ToUpperInvariant())
                {
                    case "YEAR": case "YY": case "YYYY": return "YEAR";
                    case "MONTH": case "MM": case "M": return "MONTH";
                    case "WEEK": case "WK": case "WW": return "WEEK";
                    case "DAY": case "DD": case "D": return "DAY";
                    case "HOUR": case "HH": return "HOUR";
                    case "MINUTE": case "MI": case "N": return "MINUTE";
                    case "SECOND": case "SS": case "S": return "SECOND";
                    default: throw new NotSupportedException();
                }
            }

            private static bool IsChar(DataTypeReference type)
            {
                var sql = type as SqlDataTypeReference;
                if (sql == null)
                {
                    return false;
                }
                switch (sql.SqlDataTypeOption)
                {
                    case SqlDataTypeOption.Char:
                    case SqlDataTypeOption.VarChar:
                    case SqlDataTypeOption.NChar:
                    case SqlDataTypeOption.NVarChar:
                    case SqlDataTypeOption.Text:
                    case SqlDataTypeOption.NText:
                        return true;
                    default:
                        return false;
                }
            }

            /// <summary>
            /// The declared length of a character type; MAX gives int.MaxValue; none gives the
            /// T-SQL default (30 in CAST/CONVERT, 1 in DECLARE).
            /// </summary>
            private static int CharLength(DataTypeReference type, int defaultLength)
            {
                var sql = (SqlDataTypeReference)type;
                if (sql.Parameters.Count == 0)
                {
                    return defaultLength;
                }
                if (sql.Parameters[0] is MaxLiteral)
                {
                    return int.MaxValue;
                }
                return int.Parse(sql.Parameters[0].Value);
            }

            /// <summary>
            /// The MariaDB CAST target of a T-SQL type.
            /// </summary>
            private static string CastType(DataTypeReference type, int defaultLength)
            {
                var sql = type as SqlDataTypeReference;
                if (sql == null)
                {
                    throw new NotSupportedException();
                }
                switch (sql.SqlDataTypeOption)
                {
                    case SqlDataTypeOption.Int:
                    case SqlDataTypeOption.BigInt:
                    case SqlDataTypeOption.SmallInt:
                    case SqlDataTypeOption.TinyInt:
                        return "SIGNED";
                    case SqlDataTypeOption.Decimal:
                    case SqlDataTypeOption.Numeric:
                        return "DECIMAL(" + (sql.Parameters.Count > 0 ? sql.Parameters[0].Value : "18") + ","
                            + (sql.Parameters.Count > 1 ? sql.Parameters[1].Value : "0") + ")";
                    case SqlDataTypeOption.Money:
                        return "DECIMAL(19,4)";
                    case SqlDataTypeOption.Float:
                    case SqlDataTypeOption.Real:
                        return "DOUBLE";
                    case SqlDataTypeOption.Date:
                        return "DATE";
                    case SqlDataTypeOption.DateTime:
                    case SqlDataTypeOption.DateTime2:
                    case SqlDataTypeOption.SmallDateTime:
                        return "DATETIME";
                    case SqlDataTypeOption.Time:
                        return "TIME";
                    default:
                        if (!IsChar(type))
                        {
                            throw new NotSupportedException();
                        }
                        int length = CharLength(type, defaultLength);
                        return length == int.MaxValue ? "CHAR" : "CHAR(" + length + ")";
                }
            }

            // ---- text ------------------------------------------------------------------------

            private void Replace(TSqlFragment fragment, Func<string> text)
            {
                List<KeyValuePair<TSqlFragment, Func<string>>> list;
                if (!special.TryGetValue(fragment.FirstTokenIndex, out list))
                {
                    special[fragment.FirstTokenIndex] = list = new List<KeyValuePair<TSqlFragment, Func<string>>>();
                }
                list.Add(new KeyValuePair<TSqlFragment, Func<string>>(fragment, text));
            }

            private string R(TSqlFragment fragment)
            {
                return Render(fragment.FirstTokenIndex, fragment.LastTokenIndex);
            }

            /// <summary>
            /// A statement without its closing ";".
            /// </summary>
            private string RS(TSqlStatement statement)
            {
                int last = statement.LastTokenIndex;
                while (last > statement.FirstTokenIndex && (tokens[last].TokenType == TSqlTokenType.Semicolon
                    || tokens[last].TokenType == TSqlTokenType.WhiteSpace))
                {
                    last--;
                }
                return Render(statement.FirstTokenIndex, last);
            }

            private string Render(int first, int last)
            {
                var text = new StringBuilder();
                for (int i = first; i <= last; i++)
                {
                    List<KeyValuePair<TSqlFragment, Func<string>>> list;
                    if (special.TryGetValue(i, out list))
                    {
                        var hit = list.Where(h => !active.Contains(h.Key) && h.Key.LastTokenIndex <= last)
                            .OrderByDescending(h => h.Key.LastTokenIndex).FirstOrDefault();
                        if (hit.Key != null)
                        {
                            active.Add(hit.Key);
                            text.Append(hit.Value());
                            active.Remove(hit.Key);
                            i = hit.Key.LastTokenIndex;
                            continue;
                        }
                    }
                    string replaced;
                    if (tokenText.TryGetValue(i, out replaced))
                    {
                        text.Append(replaced);
                        continue;
                    }
                    TSqlParserToken token = tokens[i];
                    switch (token.TokenType)
                    {
                        case TSqlTokenType.SingleLineComment:
                        case TSqlTokenType.MultilineComment:
                            text.Append(' ');
                            break;
                        case TSqlTokenType.AsciiStringLiteral:
                        case TSqlTokenType.UnicodeStringLiteral:
                            // MariaDB reads a backslash in a literal as an escape; T-SQL does not.
                            text.Append(token.Text.Replace("\\", "\\\\"));
                            break;
                        case TSqlTokenType.Variable:
                            text.Append(tableVariables.Contains(token.Text) ? TableName(token.Text) : token.Text);
                            break;
                        case TSqlTokenType.Identifier:
                        case TSqlTokenType.QuotedIdentifier:
                            string name = Unquote(token.Text);
                            if (name.Equals("dbo", StringComparison.OrdinalIgnoreCase) && i < last && tokens[i + 1].TokenType == TSqlTokenType.Dot)
                            {
                                i++; // the schema prefix: MariaDB has one schema per database
                            }
                            else
                            {
                                text.Append(token.TokenType == TSqlTokenType.QuotedIdentifier ? "`" + name.Replace("`", "``") + "`" : token.Text);
                            }
                            break;
                        default:
                            text.Append(token.Text);
                            break;
                    }
                }
                return text.ToString();
            }

            private static string Unquote(string identifier)
            {
                if (identifier.Length >= 2 && identifier[0] == '[')
                {
                    return identifier.Substring(1, identifier.Length - 2).Replace("]]", "]");
                }
                if (identifier.Length >= 2 && identifier[0] == '"')
                {
                    return identifier.Substring(1, identifier.Length - 2).Replace("\"\"", "\"");
                }
                return identifier;
            }
        }
    }
}
