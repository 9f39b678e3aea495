// Stand-in for the JSONObject plug-in: a JSON value (object, array, string, number, bool, null) parsed
// from text or built with AddField, written back by ToString.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public float n;
    public string str;
    public bool b;
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();

    public JSONObject() { }

    // Text that is not JSON gives a NULL object.
    public JSONObject(string text)
    {
        int i = 0;
        try
        {
            Parse(text ?? "", ref i);
            Skip(text, ref i);
            if (i != text.Length) throw new System.FormatException("trailing text at " + i);
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.LogWarning("JSONObject: not JSON (" + e.Message + ")");
            type = Type.NULL; list.Clear(); keys.Clear();
        }
    }

    public void AddField(string name, string value)
    {
        type = Type.OBJECT;
        keys.Add(name);
        list.Add(new JSONObject { type = Type.STRING, str = value });
    }

    public JSONObject ObjectWithKey(string key)
    {
        int k = type == Type.OBJECT ? keys.IndexOf(key) : -1;
        return k < 0 ? null : list[k];
    }

    public override string ToString()
    {
        var sb = new StringBuilder();
        Write(sb);
        return sb.ToString();
    }

    void Write(StringBuilder sb)
    {
        switch (type)
        {
            case Type.STRING: Quote(sb, str); break;
            case Type.NUMBER: sb.Append(n.ToString("R", CultureInfo.InvariantCulture)); break;
            case Type.BOOL: sb.Append(b ? "true" : "false"); break;
            case Type.NULL: sb.Append("null"); break;
            default:
                bool obj = type == Type.OBJECT;
                sb.Append(obj ? '{' : '[');
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > 0) sb.Append(',');
                    if (obj) { Quote(sb, keys[k]); sb.Append(':'); }
                    list[k].Write(sb);
                }
                sb.Append(obj ? '}' : ']');
                break;
        }
    }

    static void Quote(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char c in s ?? "")
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                    break;
            }
        }
        sb.Append('"');
    }

    static void Skip(string t, ref int i) { while (i < t.Length && char.IsWhiteSpace(t[i])) i++; }

    void Parse(string t, ref int i)
    {
        Skip(t, ref i);
        if (i >= t.Length) throw new System.FormatException("unexpected end");
        char c = t[i];
        if (c == '{' || c == '[')
        {
            bool obj = c == '{';
            type = obj ? Type.OBJECT : Type.ARRAY;
            i++;
            Skip(t, ref i);
            if (i < t.Length && t[i] == (obj ? '}' : ']')) { i++; return; }
            while (true)
            {
                if (obj)
                {
                    Skip(t, ref i);
                    keys.Add(ReadString(t, ref i));
                    Skip(t, ref i);
                    Expect(t, ref i, ':');
                }
                var v = new JSONObject();
                v.Parse(t, ref i);
                list.Add(v);
                Skip(t, ref i);
                if (i < t.Length && t[i] == ',') { i++; continue; }
                Expect(t, ref i, obj ? '}' : ']');
                return;
            }
        }
        if (c == '"') { type = Type.STRING; str = ReadString(t, ref i); return; }
        if (Word(t, ref i, "true")) { type = Type.BOOL; b = true; return; }
        if (Word(t, ref i, "false")) { type = Type.BOOL; return; }
        if (Word(t, ref i, "null")) return;
        int s = i;
        while (i < t.Length && "+-0123456789.eE".IndexOf(t[i]) >= 0) i++;
        if (i == s) throw new System.FormatException("unexpected '" + c + "' at " + i);
        type = Type.NUMBER;
        n = float.Parse(t.Substring(s, i - s), NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    static bool Word(string t, ref int i, string w)
    {
        if (string.CompareOrdinal(t, i, w, 0, w.Length) != 0) return false;
        i += w.Length;
        return true;
    }

    static void Expect(string t, ref int i, char c)
    {
        if (i >= t.Length || t[i] != c) throw new System.FormatException("'" + c + "' expected at " + i);
        i++;
    }

    static string ReadString(string t, ref int i)
    {
        Expect(t, ref i, '"');
        var sb = new StringBuilder();
        while (true)
        {
            if (i >= t.Length) throw new System.FormatException("unterminated string");
            char c = t[i++];
            if (c == '"') return sb.ToString();
            if (c != '\\') { sb.Append(c); continue; }
            char e = t[i++];
            switch (e)
            {
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'u': sb.Append((char)int.Parse(t.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
                default: sb.Append(e); break;
            }
        }
    }
}
