// Stand-in for the JSONObject library: parses JSON text (System.Text.Json does the reading) into
// a tree of JSONObjects with the library's fields; text that is not valid JSON gives a NULL
// object. As in the library, a missing key or index gives null, and only objects have keys.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public float n;
    public long i;
    public bool useInt;
    public bool b;

    /// <summary>
    /// Only parsing, key or index lookup and printing are offered here; the library's editing
    /// members such as AddField and SetField are absent.
    /// </summary>
    public JSONObject(string text)
    {
        if (string.IsNullOrEmpty(text))
            return;
        try
        {
            using (JsonDocument document = JsonDocument.Parse(text))
                Read(document.RootElement);
        }
        catch (JsonException)
        {
        }
    }

    private JSONObject(JsonElement element)
    {
        Read(element);
    }

    public JSONObject this[string key]
    {
        get
        {
            int at = keys == null ? -1 : keys.IndexOf(key);
            return at < 0 ? null : list[at];
        }
    }

    public JSONObject this[int index]
    {
        get { return list != null && index < list.Count ? list[index] : null; }
    }

    public bool HasField(string key)
    {
        return keys != null && keys.Contains(key);
    }

    public override string ToString()
    {
        StringBuilder text = new StringBuilder();
        Write(text);
        return text.ToString();
    }

    private void Read(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                list = new List<JSONObject>();
                keys = new List<string>();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    keys.Add(property.Name);
                    list.Add(new JSONObject(property.Value));
                }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                list = new List<JSONObject>();
                foreach (JsonElement item in element.EnumerateArray())
                    list.Add(new JSONObject(item));
                break;
            case JsonValueKind.String:
                type = Type.STRING;
                str = element.GetString();
                break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                string raw = element.GetRawText();
                useInt = raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && element.TryGetInt64(out i);
                n = useInt ? i : float.Parse(raw, CultureInfo.InvariantCulture);
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                type = Type.BOOL;
                b = element.GetBoolean();
                break;
        }
    }

    private void Write(StringBuilder text)
    {
        switch (type)
        {
            case Type.OBJECT:
            case Type.ARRAY:
                text.Append(type == Type.OBJECT ? '{' : '[');
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > 0)
                        text.Append(',');
                    if (type == Type.OBJECT)
                        text.Append(Quote(keys[k])).Append(':');
                    list[k].Write(text);
                }
                text.Append(type == Type.OBJECT ? '}' : ']');
                break;
            case Type.STRING:
                text.Append(Quote(str));
                break;
            case Type.NUMBER:
                text.Append(useInt ? i.ToString(CultureInfo.InvariantCulture) : n.ToString(CultureInfo.InvariantCulture));
                break;
            case Type.BOOL:
                text.Append(b ? "true" : "false");
                break;
            default:
                text.Append("null");
                break;
        }
    }

    private static string Quote(string value)
    {
        return "\"" + JsonEncodedText.Encode(value, JavaScriptEncoder.UnsafeRelaxedJsonEscaping) + "\"";
    }
}
