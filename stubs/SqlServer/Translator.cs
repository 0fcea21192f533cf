// Stand-in for SQL Server, not the real product: rewrites the T-SQL that this project sends (its
// providers' SQL, Entity Framework 6's SQL and the project's schema script) into SQLite's dialect.
// Only those forms are known; this is no general T-SQL engine.
using System.Globalization;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

enum Kind { Word, Quoted, Str, Num, Var, Sym }

record Token(Kind Kind, string Text)
{
    public bool Is(string word) => (Kind == Kind.Word || Kind == Kind.Quoted) && Text.Equals(word, StringComparison.OrdinalIgnoreCase);
    public bool IsKeyword(string word) => Kind == Kind.Word && Text.Equals(word, StringComparison.OrdinalIgnoreCase);
    public bool IsSym(string sym) => Kind == Kind.Sym && Text == sym;
    public override string ToString() => Kind switch
    {
        Kind.Quoted => "[" + Text + "]",
        Kind.Str => "'" + Text.Replace("'", "''") + "'",
        _ => Text,
    };
}

/// <summary>A stored procedure or an inline table-valued function: its parameters and its one SELECT.</summary>
record Routine(List<string> Parameters, List<Token> Body);

/// <summary>One SQLite statement and, for each result column, the type its T-SQL text names (or null).</summary>
record Statement(string Sql, List<string> TypeHints);

class Translator
{
    static readonly Regex Lexer = new(@"\s+|--[^\n]*|/\*.*?\*/|N?'(?:[^']|'')*'|\[[^\]]*\]|@@?\w+|\d+(?:\.\d+)?|\w+|<=|>=|<>|!=|.", RegexOptions.Singleline);
    static readonly Regex DateLiteral = new(@"^\d{4}-\d{2}-\d{2}(?:[ T]\d{2}:\d{2}(?::\d{2}(?:\.\d+)?)?)?$");
    public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

    readonly Dictionary<string, Routine> routines = new(StringComparer.OrdinalIgnoreCase);

    public static List<Token> Lex(string sql)
    {
        var tokens = new List<Token>();
        foreach (Match m in Lexer.Matches(sql))
        {
            string s = m.Value;
            if (char.IsWhiteSpace(s[0]) || s.StartsWith("--") || s.StartsWith("/*")) continue;
            if (s[0] == '\'' || (s[0] == 'N' && s.Length > 1 && s[1] == '\''))
            {
                string text = s.Substring(s.IndexOf('\'') + 1).TrimEnd('\'').Replace("''", "'");
                // A string that reads as a date is a datetime literal: dates are kept in one text form.
                if (DateLiteral.IsMatch(text))
                    text = DateTime.Parse(text, CultureInfo.InvariantCulture).ToString(DateFormat, CultureInfo.InvariantCulture);
                tokens.Add(new Token(Kind.Str, text));
            }
            else if (s[0] == '[') tokens.Add(new Token(Kind.Quoted, s.Substring(1, s.Length - 2)));
            else if (s[0] == '@') tokens.Add(new Token(Kind.Var, s.ToLowerInvariant()));
            else if (char.IsDigit(s[0])) tokens.Add(new Token(Kind.Num, s));
            else if (char.IsLetter(s[0]) || s[0] == '_') tokens.Add(new Token(Kind.Word, s));
            else tokens.Add(new Token(Kind.Sym, s));
        }
        return tokens;
    }

    /// <summary>
    /// Translates one batch. CREATE FUNCTION and CREATE PROCEDURE are kept here and give no
    /// statement; anything else gives its statements, split on ';' and after an INSERT's VALUES.
    /// </summary>
    public List<Statement> Batch(string sql)
    {
        var tokens = StripSchema(Lex(sql));
        var result = new List<Statement>();
        // Routines are kept as token lists in this object and expanded into each statement that
        // uses them, rather than compiled and stored in the database as SQL Server does.
        if (tokens.Count > 1 && tokens[0].IsKeyword("CREATE") && (tokens[1].IsKeyword("FUNCTION") || tokens[1].IsKeyword("PROCEDURE") || tokens[1].IsKeyword("PROC")))
        {
            Register(tokens);
            return result;
        }
        foreach (var statement in Split(tokens))
        {
            var translated = Translate(statement);
            result.Add(new Statement(string.Join(" ", translated), TypeHints(translated)));
        }
        return result;
    }

    static List<Token> StripSchema(List<Token> t)
    {
        var result = new List<Token>();
        for (int i = 0; i < t.Count; i++)
        {
            if (t[i].Is("dbo") && i + 1 < t.Count && t[i + 1].IsSym(".")) { i++; continue; }
            result.Add(t[i]);
        }
        return result;
    }

    void Register(List<Token> t)
    {
        int i = 2;
        string name = t[i].Text;
        var parameters = new List<string>();
        for (i++; i < t.Count && !t[i].IsKeyword("AS"); i++)
            if (t[i].Kind == Kind.Var) parameters.Add(t[i].Text);
        i++;
        if (i < t.Count && t[i].IsKeyword("RETURN")) i++;
        var body = t.Skip(i).ToList();
        if (body.Count > 0 && body[^1].IsSym(";")) body.RemoveAt(body.Count - 1);
        if (body.Count > 1 && body[0].IsSym("(") && Match(body, 0) == body.Count - 1) body = body.Skip(1).Take(body.Count - 2).ToList();
        // A routine defined again under the same name replaces the old one without error, where
        // SQL Server's CREATE fails when the name already exists.
        routines[name] = new Routine(parameters, body);
    }

    static IEnumerable<List<Token>> Split(List<Token> t)
    {
        var current = new List<Token>();
        int depth = 0;
        bool values = false;
        foreach (var token in t)
        {
            if (token.IsSym("(")) depth++;
            if (token.IsSym(")")) depth--;
            if (depth == 0 && token.IsKeyword("VALUES")) values = true;
            bool ends = depth == 0 && token.IsSym(";");
            bool startsNext = depth == 0 && token.IsKeyword("SELECT") && values && current.Count > 0 && current[0].IsKeyword("INSERT");
            if ((ends || startsNext) && current.Count > 0) { yield return current; current = new List<Token>(); values = false; }
            if (!ends) current.Add(token);
        }
        if (current.Count > 0) yield return current;
    }

    List<Token> Translate(List<Token> t)
    {
        if (t.Count > 1 && (t[0].IsKeyword("EXEC") || t[0].IsKeyword("EXECUTE")))
        {
            // Arguments are taken by position only: a named argument such as @x = 1 is put in
            // whole as the value, where SQL Server binds it to the parameter of that name.
            if (!routines.TryGetValue(t[1].Text, out var procedure)) throw new InvalidOperationException($"Could not find stored procedure '{t[1].Text}'.");
            return Translate(Substitute(procedure, Arguments(t, 2, t.Count)));
        }
        t = new List<Token>(t);
        for (int i = 0; i < t.Count; i++)
        {
            var token = t[i];
            bool call = i + 1 < t.Count && t[i + 1].IsSym("(");
            if (call && token.Kind != Kind.Var && routines.TryGetValue(token.Text, out var function))
            {
                // An inline table-valued function is expanded where it is used.
                int close = Match(t, i + 1);
                var body = Substitute(function, Arguments(t, i + 2, close));
                t.RemoveRange(i, close - i + 1);
                t.InsertRange(i, new[] { new Token(Kind.Sym, "(") }.Concat(body).Append(new Token(Kind.Sym, ")")));
                i--;
            }
            else if (token.Kind == Kind.Var && token.Text == "@@rowcount")
            {
                // SQLite's changes() counts only rows changed by the last INSERT, UPDATE or
                // DELETE, while SQL Server's @@ROWCOUNT also counts the rows a SELECT returned.
                t.RemoveAt(i);
                t.InsertRange(i, Lex("changes()"));
            }
            else if (token.IsKeyword("ISNULL")) t[i] = new Token(Kind.Word, "IFNULL");
            else if (token.IsKeyword("scope_identity")) t[i] = new Token(Kind.Word, "last_insert_rowid");
            else if (token.IsKeyword("CONVERT") && call)
            {
                // CONVERT(type, value) is CAST(value AS type).
                int close = Match(t, i + 1), comma = TopLevelCommas(t, i + 2, close).First();
                var type = t.GetRange(i + 2, comma - i - 2);
                var value = t.GetRange(comma + 1, close - comma - 1);
                t.RemoveRange(i, close - i + 1);
                t.InsertRange(i, Lex("CAST(").Concat(value).Append(new Token(Kind.Word, "AS")).Concat(type).Append(new Token(Kind.Sym, ")")));
            }
            else if (token.IsSym("(") && i > 0 && t[i - 1].Kind == Kind.Word && i + 2 < t.Count && t[i + 1].IsKeyword("max") && t[i + 2].IsSym(")"))
                t.RemoveRange(i--, 3);
            else if (token.IsKeyword("INT") && i + 1 < t.Count && t[i + 1].IsKeyword("IDENTITY"))
            {
                // INTEGER PRIMARY KEY is SQLite's own identity column.
                t[i] = new Token(Kind.Word, "INTEGER");
                t.RemoveRange(i + 1, t[i + 2].IsSym("(") ? Match(t, i + 2) - i : 1);
            }
            else if (token.IsKeyword("INSERT") && !t[i + 1].IsKeyword("INTO")) t.Insert(i + 1, new Token(Kind.Word, "INTO"));
            else if (token.IsKeyword("DELETE") && !t[i + 1].IsKeyword("FROM")) t.Insert(i + 1, new Token(Kind.Word, "FROM"));
        }
        JoinStrings(t);
        TopToLimit(t);
        return t;
    }

    List<Token> Substitute(Routine routine, List<List<Token>> arguments)
    {
        var result = new List<Token>();
        foreach (var token in routine.Body)
        {
            int index = token.Kind == Kind.Var ? routine.Parameters.IndexOf(token.Text) : -1;
            if (index < 0) { result.Add(token); continue; }
            // Arguments are bound by position; one not given is NULL.
            var argument = index < arguments.Count ? arguments[index] : Lex("NULL");
            result.Add(new Token(Kind.Sym, "("));
            result.AddRange(argument);
            result.Add(new Token(Kind.Sym, ")"));
        }
        return result;
    }

    static List<List<Token>> Arguments(List<Token> t, int from, int to)
    {
        var result = new List<List<Token>>();
        if (from >= to) return result;
        int start = from;
        foreach (int comma in TopLevelCommas(t, from, to).Append(to))
        {
            result.Add(t.GetRange(start, comma - start));
            start = comma + 1;
        }
        return result;
    }

    static IEnumerable<int> TopLevelCommas(List<Token> t, int from, int to)
    {
        for (int i = from, depth = 0; i < to; i++)
        {
            if (t[i].IsSym("(")) depth++;
            else if (t[i].IsSym(")")) depth--;
            else if (depth == 0 && t[i].IsSym(",")) yield return i;
        }
    }

    static int Match(List<Token> t, int open)
    {
        for (int i = open, depth = 0; i < t.Count; i++)
        {
            if (t[i].IsSym("(")) depth++;
            else if (t[i].IsSym(")") && --depth == 0) return i;
        }
        throw new InvalidOperationException("Unbalanced parentheses.");
    }

    static int MatchBack(List<Token> t, int close)
    {
        for (int i = close, depth = 0; i >= 0; i--)
        {
            if (t[i].IsSym(")")) depth++;
            else if (t[i].IsSym("(") && --depth == 0) return i;
        }
        throw new InvalidOperationException("Unbalanced parentheses.");
    }

    /// <summary>'+' joins strings when a string literal or a cast to a character type stands beside it,
    /// or when it continues such a chain; SQLite joins with '||'.</summary>
    static void JoinStrings(List<Token> t)
    {
        var joins = new HashSet<int>();
        for (int i = 0; i < t.Count; i++)
        {
            if (!t[i].IsSym("+")) continue;
            int left = OperandStart(t, i - 1);
            // Two columns of a character type joined with + are not found here, since only string
            // literals and casts count as text, so SQLite adds them as numbers where SQL Server
            // joins them.
            bool join = IsText(t, left) || IsText(t, i + 1) || (left > 0 && joins.Contains(left - 1));
            if (join) joins.Add(i);
        }
        foreach (int i in joins) t[i] = new Token(Kind.Sym, "||");
    }

    static int OperandStart(List<Token> t, int end)
    {
        int i = end;
        if (i >= 0 && t[i].IsSym(")")) { i = MatchBack(t, i); if (i > 0 && t[i - 1].Kind == Kind.Word) i--; return i; }
        while (i > 1 && t[i - 1].IsSym(".")) i -= 2;
        return i;
    }

    static bool IsText(List<Token> t, int i)
    {
        if (i < 0 || i >= t.Count) return false;
        if (t[i].Kind == Kind.Str) return true;
        string type = CastType(t, i);
        return type != null && (type.Contains("CHAR", StringComparison.OrdinalIgnoreCase) || type.Contains("TEXT", StringComparison.OrdinalIgnoreCase));
    }

    static string CastType(List<Token> t, int i)
    {
        if (!t[i].IsKeyword("CAST") || i + 1 >= t.Count || !t[i + 1].IsSym("(")) return null;
        int close = Match(t, i + 1), depth = 0, at = -1;
        for (int j = i + 2; j < close; j++)
        {
            if (t[j].IsSym("(")) depth++;
            else if (t[j].IsSym(")")) depth--;
            else if (depth == 0 && t[j].IsKeyword("AS")) at = j;
        }
        return at < 0 ? null : string.Join("", t.GetRange(at + 1, close - at - 1));
    }

    /// <summary>TOP (n) after SELECT becomes LIMIT n at the end of that SELECT.</summary>
    static void TopToLimit(List<Token> t)
    {
        for (int i = 0; i < t.Count; i++)
        {
            if (!t[i].IsKeyword("TOP")) continue;
            // Only TOP n and TOP (n) are rewritten; a PERCENT or WITH TIES that SQL Server accepts
            // after the count is left in place.
            int last = t[i + 1].IsSym("(") ? Match(t, i + 1) : i + 1;
            var count = t[i + 1].IsSym("(") ? t.GetRange(i + 2, last - i - 2) : new List<Token> { t[i + 1] };
            t.RemoveRange(i, last - i + 1);
            int end = i;
            for (int depth = 0; end < t.Count; end++)
            {
                if (t[end].IsSym("(")) depth++;
                else if (t[end].IsSym(")") && depth-- == 0) break;
            }
            t.InsertRange(end, count.Prepend(new Token(Kind.Word, "LIMIT")));
        }
    }

    /// <summary>
    /// For each item of the outermost select list: the type that its text names (a CAST, a CASE whose
    /// first result is a cast or a string, COUNT, a string literal), or null where the text names none.
    /// </summary>
    static List<string> TypeHints(List<Token> t)
    {
        var hints = new List<string>();
        int depth = 0, select = -1;
        for (int i = 0; i < t.Count && select < 0; i++)
        {
            if (t[i].IsSym("(")) depth++;
            else if (t[i].IsSym(")")) depth--;
            else if (depth == 0 && t[i].IsKeyword("SELECT")) select = i + 1;
        }
        if (select < 0) return hints;
        if (select < t.Count && t[select].IsKeyword("DISTINCT")) select++;
        int end = select;
        for (depth = 0; end < t.Count && !(depth == 0 && t[end].IsKeyword("FROM")); end++)
        {
            if (t[end].IsSym("(")) depth++;
            else if (t[end].IsSym(")")) depth--;
        }
        int start = select;
        foreach (int comma in TopLevelCommas(t, select, end).Append(end))
        {
            hints.Add(start < comma ? Hint(t, start) : null);
            start = comma + 1;
        }
        return hints;
    }

    static string Hint(List<Token> t, int i)
    {
        if (t[i].Kind == Kind.Str) return "NVARCHAR";
        if (t[i].IsKeyword("COUNT")) return "INT";
        if (t[i].IsKeyword("CAST")) return CastType(t, i);
        if (t[i].IsKeyword("CASE"))
        {
            int then = t.FindIndex(i, x => x.IsKeyword("THEN"));
            return then < 0 || then + 1 >= t.Count ? null : Hint(t, then + 1);
        }
        return null;
    }
}
