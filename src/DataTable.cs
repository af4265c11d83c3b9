/*
 * Each instance reads one file once, in the constructor, into a column-name to index map and an id
 * to fields map. Every getter goes through GetString and then parses with the invariant culture,
 * so numbers use '.' whatever the device locale. If the file is missing, both maps stay empty, and
 * every lookup logs the missing row and returns "".
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The shared reader of the shipped data files (Resources/Data/&lt;name&gt;.txt): tab-separated,
/// the first line names the columns, then one row per id with the id in the first column.
/// Lines that are empty or start with '#' are skipped. An unknown id or column gives "" (0, false).
/// </summary>
public class DataTable
{
    private readonly string name;
    private readonly Dictionary<string, int> columns = new Dictionary<string, int>();
    private readonly Dictionary<int, string[]> rows = new Dictionary<int, string[]>();

    public DataTable(string name)
    {
        this.name = name;
        TextAsset asset = Resources.Load<TextAsset>("Data/" + name);
        if (asset == null)
        {
            Debug.LogError("DataTable: no data file Data/" + name);
            return;
        }
        // Removing carriage returns keeps Windows line endings out of the last field of each row.
        string[] lines = asset.text.Replace("\r", "").Split('\n');
        bool header = true;
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].Length == 0 || lines[i][0] == '#')
            {
                continue;
            }
            string[] fields = lines[i].Split('\t');
            if (header)
            {
                for (int c = 0; c < fields.Length; c++)
                {
                    // If a column name appears twice, the later index wins.
                    columns[fields[c]] = c;
                }
                header = false;
            }
            else
            {
                // The first field must be an integer, or int.Parse throws and construction fails;
                // a repeated id replaces the earlier row.
                rows[int.Parse(fields[0])] = fields;
            }
        }
    }

    public int RowCount
    {
        get { return rows.Count; }
    }

    public string GetString(int id, string column)
    {
        string[] row;
        int c;
        if (!rows.TryGetValue(id, out row))
        {
            Debug.LogError("DataTable " + name + ": no row " + id);
            return "";
        }
        // A row shorter than the header gives "" for its missing trailing columns.
        if (!columns.TryGetValue(column, out c) || c >= row.Length)
        {
            return "";
        }
        return row[c];
    }

    public int GetInt(int id, string column)
    {
        int value;
        // A failed parse leaves value at 0, which is what "" from an unknown id or column becomes.
        int.TryParse(GetString(id, column), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        return value;
    }

    public float GetFloat(int id, string column)
    {
        return ParseFloat(GetString(id, column));
    }

    // "1" or "true" is true.
    public bool GetBool(int id, string column)
    {
        string s = GetString(id, column);
        // Anything else, "" and "yes" included, is false.
        return s == "1" || s.ToLower() == "true";
    }

    // Comma-separated list; an empty cell gives an empty array.
    public string[] GetStringArray(int id, string column)
    {
        string s = GetString(id, column);
        // Split keeps empty parts, so "1,,2" gives three strings, the middle one empty.
        return s.Length == 0 ? new string[0] : s.Split(',');
    }

    public int[] GetIntArray(int id, string column)
    {
        string[] parts = GetStringArray(id, column);
        int[] result = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            // Unlike GetInt, int.Parse throws on an empty or non-numeric part.
            result[i] = int.Parse(parts[i], CultureInfo.InvariantCulture);
        }
        return result;
    }

    // "x,y,z"
    public Vector3 GetVector3(int id, string column)
    {
        string[] p = GetStringArray(id, column);
        // Needs at least three parts; any beyond the third are ignored.
        return new Vector3(ParseFloat(p[0]), ParseFloat(p[1]), ParseFloat(p[2]));
    }

    // "r,g,b,a" with 0..1 parts.
    public Color GetColor(int id, string column)
    {
        string[] p = GetStringArray(id, column);
        // Needs at least four parts; each part that fails to parse becomes 0.
        return new Color(ParseFloat(p[0]), ParseFloat(p[1]), ParseFloat(p[2]), ParseFloat(p[3]));
    }

    static float ParseFloat(string s)
    {
        float value;
        float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }
}
