// Stand-in for the MS Access (Jet OLE DB) engine, which Mono does not have: the data is kept in an
// SQLite file through Mono.Data.Sqlite. This file turns the Jet SQL the program sends into SQLite's,
// as far as the program's own statements need: SELECT [DISTINCT] TOP n -> LIMIT n, #date# literals,
// "strings", & (and + next to a string literal) concatenation, ? and @name parameters (positional,
// as in Jet), the Jet column types of CREATE TABLE / ALTER TABLE ADD, ALTER TABLE ADD/DROP CONSTRAINT
// for foreign keys, and the Jet functions YEAR, LEN and DateAdd("d", ...). Dates are stored as text
// "yyyy-MM-dd HH:mm:ss"; text columns compare without regard to case, as in Jet.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal static class JetSql
    {
        internal const string DateFormat = "yyyy-MM-dd HH:mm:ss";
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        private const string Name = @"(?:\[[^\]]+\]|""[^""]+""|`[^`]+`|[\w$]+)";
        private static readonly Regex TopRx = new Regex(@"\G(\s+(?:DISTINCT\s+)?)TOP\s+(\d+)", RegexOptions.IgnoreCase);
        private static readonly Regex DdlRx = new Regex(@"^\s*(?:CREATE|ALTER)\s+TABLE\b", RegexOptions.IgnoreCase);
        // a Jet text type right after a [column] name
        private static readonly Regex TextTypeRx = new Regex(@"(?<=\]\s*)(?:(MEMO)\b|(?:CHAR|VARCHAR|TEXT|LONGTEXT)\b(?:\s*\(\s*\d+\s*\))?)", RegexOptions.IgnoreCase);
        // a Jet Yes/No column right after a [column] name: never null in Jet, No by default
        private static readonly Regex BitTypeRx = new Regex(@"(?<=\]\s*)(?:BIT|YESNO)\b", RegexOptions.IgnoreCase);
        private static readonly Regex AddColumnRx = new Regex(@"^\s*ALTER\s+TABLE\s+" + Name + @"\s+ADD(?!\s+CONSTRAINT\b)\s", RegexOptions.IgnoreCase);
        private static readonly Regex NotNullRx = new Regex(@"\bNOT\s+NULL\b", RegexOptions.IgnoreCase);
        private static readonly Regex AddFkRx = new Regex(@"^\s*ALTER\s+TABLE\s+(" + Name + @")\s+ADD\s+(CONSTRAINT\s+" + Name + @"\s+FOREIGN\s+KEY\s*\([^)]*\)\s*REFERENCES\s+(" + Name + @")\s*\(([^)]*)\).*?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex DropConstraintRx = new Regex(@"^\s*ALTER\s+TABLE\s+(" + Name + @")\s+DROP\s+CONSTRAINT\s+(" + Name + @")\s*$", RegexOptions.IgnoreCase);
        internal static readonly Regex FkClauseRx = new Regex(@",\s*CONSTRAINT\s+(" + Name + @")\s+FOREIGN\s+KEY\s*\(([^)]*)\)\s*REFERENCES\s+(" + Name + @")\s*\(([^)]*)\)((?:\s+ON\s+(?:UPDATE|DELETE)\s+(?:NO\s+ACTION|CASCADE|SET\s+NULL|SET\s+DEFAULT|RESTRICT))*)", RegexOptions.IgnoreCase);
        internal static readonly Regex PkClauseRx = new Regex(@"CONSTRAINT\s+(" + Name + @")\s+PRIMARY\s+KEY", RegexOptions.IgnoreCase);

        static JetSql()
        {
            SqliteFunction.RegisterFunction(typeof(JetYear));
            SqliteFunction.RegisterFunction(typeof(JetLen));
            SqliteFunction.RegisterFunction(typeof(JetDateAdd));
        }

        /// <summary>Runs the static constructor: SQLite binds the functions when a connection opens.</summary>
        internal static void Init()
        {
        }

        /// <summary>Jet SQL to SQLite SQL; <paramref name="placeholders"/> counts the ? and @name parameters.</summary>
        internal static string Translate(string jet, out int placeholders)
        {
            StringBuilder sb = new StringBuilder(jet.Length + 20);
            Dictionary<int, string> limits = new Dictionary<int, string>();
            int depth = 0, i = 0, n = jet.Length;
            placeholders = 0;
            while (i < n)
            {
                char c = jet[i];
                int end;
                if (c == '\'' || c == '"')
                {
                    end = EndOfQuoted(jet, i);
                    string s = jet.Substring(i + 1, Math.Max(0, end - i - 2));
                    if (c == '"')
                        s = s.Replace("\"\"", "\"").Replace("'", "''");
                    sb.Append('\'').Append(s).Append('\'');
                    i = end;
                }
                else if (c == '[')
                {
                    end = jet.IndexOf(']', i);
                    end = end < 0 ? n : end + 1;
                    sb.Append(jet, i, end - i);
                    i = end;
                }
                else if (c == '#')
                {
                    end = jet.IndexOf('#', i + 1);
                    DateTime date;
                    if (end > 0 && DateTime.TryParse(jet.Substring(i + 1, end - i - 1), Inv, DateTimeStyles.None, out date))
                    {
                        sb.Append('\'').Append(date.ToString(DateFormat, Inv)).Append('\'');
                        i = end + 1;
                    }
                    else
                    {
                        sb.Append(c);
                        i++;
                    }
                }
                else if (c == '&' || (c == '+' && NextToStringLiteral(jet, i, sb)))
                {
                    // Jet joins strings with & (and + next to a string literal)
                    sb.Append("||");
                    // & becomes ||, and SQLite's || yields NULL when either side is NULL, whereas
                    // Jet's & treats Null as an empty string ("a" & Null gives "a" in Jet, NULL
                    // here).
                    i++;
                }
                else if (c == '?' || (c == '@' && i + 1 < n && IsWordChar(jet[i + 1])))
                {
                    for (i++; c == '@' && i < n && IsWordChar(jet[i]); i++) { }
                    sb.Append('?');
                    placeholders++;
                }
                else if (c == '(')
                {
                    depth++;
                    sb.Append(c);
                    i++;
                }
                else if (c == ')')
                {
                    AppendLimit(sb, limits, depth--);
                    sb.Append(c);
                    i++;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    for (end = i; end < n && IsWordChar(jet[end]); end++) { }
                    string word = jet.Substring(i, end - i);
                    sb.Append(word);
                    i = end;
                    if (string.Equals(word, "SELECT", StringComparison.OrdinalIgnoreCase))
                    {
                        Match top = TopRx.Match(jet, i);
                        if (top.Success)
                        {
                            sb.Append(top.Groups[1].Value);
                            // TOP n becomes LIMIT n, which stops at exactly n rows, whereas Jet's
                            // TOP also returns the rows tied with the last one under the ORDER BY.
                            limits[depth] = top.Groups[2].Value;
                            i = top.Index + top.Length;
                        }
                    }
                }
                else
                {
                    sb.Append(c);
                    i++;
                }
            }
            AppendLimit(sb, limits, 0);

            string sql = sb.ToString();
            if (DdlRx.IsMatch(sql))
            {
                // Jet compares text without regard to case; MEMO gets a type name with text affinity
                sql = TextTypeRx.Replace(sql, m => (m.Groups[1].Success ? "LONGTEXT" : m.Value) + " COLLATE NOCASE");
                // SQLite cannot add a NOT NULL column without a default to a table
                if (AddColumnRx.IsMatch(sql))
                    sql = NotNullRx.Replace(sql, string.Empty);
                sql = BitTypeRx.Replace(sql, m => m.Value + " NOT NULL DEFAULT 0");
            }
            return sql;
        }

        private static bool NextToStringLiteral(string jet, int plus, StringBuilder done)
        {
            string before = done.ToString().TrimEnd();
            string after = jet.Substring(plus + 1).TrimStart();
            return before.EndsWith("'") || after.StartsWith("'") || after.StartsWith("\"");
        }

        private static void AppendLimit(StringBuilder sb, Dictionary<int, string> limits, int depth)
        {
            string limit;
            if (limits.TryGetValue(depth, out limit))
            {
                sb.Append(" LIMIT ").Append(limit);
                limits.Remove(depth);
            }
        }

        private static int EndOfQuoted(string s, int start)
        {
            char q = s[start];
            int i = start + 1;
            while (i < s.Length)
            {
                if (s[i] == q)
                {
                    if (i + 1 < s.Length && s[i + 1] == q)
                    {
                        i += 2;
                        continue;
                    }
                    return i + 1;
                }
                i++;
            }
            return s.Length;
        }

        private static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }

        internal static string Unquote(string name)
        {
            name = name.Trim();
            if (name.Length > 1 && (name[0] == '[' || name[0] == '"' || name[0] == '`'))
                return name.Substring(1, name.Length - 2);
            return name;
        }

        /// <summary>The value a parameter hands to SQLite: dates as sortable text, booleans as 1/0.</summary>
        internal static object ToSqlite(object value)
        {
            if (value == null)
                return DBNull.Value;
            if (value is DateTime)
                return ((DateTime)value).ToString(DateFormat, Inv);
            if (value is bool)
                return (bool)value ? 1L : 0L;
            if (value is Enum)
                return Convert.ToInt64(value);
            if (value is decimal)
            {
                decimal d = (decimal)value;
                if (d == decimal.Truncate(d) && d >= long.MinValue && d <= long.MaxValue)
                    return (long)d;
                // A decimal with a fraction reaches SQLite as a double, so digits beyond double
                // precision are lost, unlike Jet's Currency and Decimal fields, which keep them
                // exactly.
                return (double)d;
            }
            return value;
        }

        internal static DateTime ToDate(object value)
        {
            string s = value as string;
            return s != null ? DateTime.Parse(s, Inv) : Convert.ToDateTime(value, Inv);
        }

        #region ALTER TABLE ... ADD / DROP CONSTRAINT

        /// <summary>
        /// Runs the ALTER TABLE forms SQLite has not got: adding a foreign key to an existing table and
        /// dropping a constraint. Foreign keys are written into the table's CREATE statement in
        /// SQLite's catalogue (the stored rows do not change).
        /// </summary>
        internal static bool TryAlterConstraint(SqliteConnection conn, string sql)
        {
            Match m = AddFkRx.Match(sql);
            if (m.Success)
            {
                string table = Unquote(m.Groups[1].Value);
                string tableSql = GetTableSql(conn, table);
                if (!HasUniqueIndex(conn, Unquote(m.Groups[3].Value), m.Groups[4].Value))
                    throw new OleDbException("No unique index found for the referenced field of the primary table.", 0, null);
                int close = tableSql.LastIndexOf(')');
                // Only the stored CREATE text changes: the rows already in the table are not
                // checked against the new foreign key, whereas Jet refuses to add a relationship
                // that existing data breaks.
                SetTableSql(conn, table, tableSql.Substring(0, close) + ", " + m.Groups[2].Value + tableSql.Substring(close));
                return true;
            }
            m = DropConstraintRx.Match(sql);
            if (!m.Success)
                return false;
            string tableName = Unquote(m.Groups[1].Value);
            string constraint = Unquote(m.Groups[2].Value);
            string createSql = GetTableSql(conn, tableName);
            foreach (Match fk in FkClauseRx.Matches(createSql))
            {
                if (string.Equals(Unquote(fk.Groups[1].Value), constraint, StringComparison.OrdinalIgnoreCase))
                {
                    SetTableSql(conn, tableName, createSql.Remove(fk.Index, fk.Length));
                    return true;
                }
            }
            if (Scalar(conn, "SELECT name FROM sqlite_master WHERE type='index' AND name=? COLLATE NOCASE AND tbl_name=? COLLATE NOCASE", constraint, tableName) != null)
            {
                Scalar(conn, "DROP INDEX [" + constraint + "]");
                return true;
            }
            // Jet can drop a primary key constraint with ALTER TABLE DROP CONSTRAINT, while this
            // stub only drops foreign keys and indexes and throws for the primary key.
            throw new OleDbException(string.Format("Constraint '{0}' of table '{1}' cannot be dropped: it does not exist or is the primary key.", constraint, tableName), 0, null);
        }

        private static string GetTableSql(SqliteConnection conn, string table)
        {
            string sql = Scalar(conn, "SELECT sql FROM sqlite_master WHERE type='table' AND name=? COLLATE NOCASE", table) as string;
            if (sql == null)
                throw new OleDbException(string.Format("The Microsoft Jet database engine cannot find the input table or query '{0}'.  Make sure it exists and that its name is spelled correctly.", table), 0, null);
            return sql;
        }

        private static void SetTableSql(SqliteConnection conn, string table, string sql)
        {
            long version = (long)Scalar(conn, "PRAGMA schema_version");
            Scalar(conn, "PRAGMA writable_schema=ON");
            try
            {
                Scalar(conn, "UPDATE sqlite_master SET sql=? WHERE type='table' AND name=? COLLATE NOCASE", sql, table);
                Scalar(conn, "PRAGMA schema_version=" + (version + 1));
            }
            finally
            {
                Scalar(conn, "PRAGMA writable_schema=OFF");
            }
        }

        private static bool HasUniqueIndex(SqliteConnection conn, string table, string columnList)
        {
            List<string> wanted = SplitNames(columnList);
            wanted.Sort(StringComparer.OrdinalIgnoreCase);
            foreach (object[] index in Rows(conn, "PRAGMA index_list([" + table + "])"))
            {
                if (Convert.ToInt64(index[2]) == 0)
                    continue;
                List<string> columns = new List<string>();
                foreach (object[] col in Rows(conn, "PRAGMA index_info([" + index[1] + "])"))
                    columns.Add((string)col[2]);
                columns.Sort(StringComparer.OrdinalIgnoreCase);
                if (string.Join(",", columns).Equals(string.Join(",", wanted), StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        internal static List<string> SplitNames(string list)
        {
            List<string> names = new List<string>();
            foreach (string part in list.Split(','))
                names.Add(Unquote(part));
            return names;
        }

        internal static object Scalar(SqliteConnection conn, string sql, params object[] args)
        {
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                foreach (object arg in args)
                    cmd.Parameters.Add(new SqliteParameter { Value = arg });
                object result = cmd.ExecuteScalar();
                return result is DBNull ? null : result;
            }
        }

        internal static List<object[]> Rows(SqliteConnection conn, string sql)
        {
            List<object[]> rows = new List<object[]>();
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        #endregion
    }

    #region Jet functions used in the program's SQL

    [SqliteFunction(Name = "YEAR", Arguments = 1, FuncType = FunctionType.Scalar)]
    internal sealed class JetYear : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            return args[0] is DBNull ? (object)DBNull.Value : JetSql.ToDate(args[0]).Year;
        }
    }

    [SqliteFunction(Name = "LEN", Arguments = 1, FuncType = FunctionType.Scalar)]
    internal sealed class JetLen : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            return args[0] is DBNull ? (object)DBNull.Value : Convert.ToString(args[0], CultureInfo.InvariantCulture).Length;
        }
    }

    /// <summary>DateAdd(interval, number, date); the program only adds days ("d").</summary>
    [SqliteFunction(Name = "DATEADD", Arguments = 3, FuncType = FunctionType.Scalar)]
    internal sealed class JetDateAdd : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[2] is DBNull)
                return DBNull.Value;
            // Only the "d" interval is handled, and any other throws NotSupportedException,
            // whereas Jet's DateAdd also takes intervals such as "yyyy", "m", "ww", "h", "n" and
            // "s".
            if (!string.Equals(Convert.ToString(args[0]), "d", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("DateAdd interval '" + args[0] + "'");
            return JetSql.ToDate(args[2]).AddDays(Convert.ToDouble(args[1], CultureInfo.InvariantCulture)).ToString(JetSql.DateFormat, CultureInfo.InvariantCulture);
        }
    }

    #endregion
}
