/*
 * Holds one log message and its stack trace. Show draws them as two GUILayout labels, so it must
 * run during OnGUI.
 */
using UnityEngine;

public class logdata
{
    public string output = string.Empty;
    public string stack = string.Empty;

    public logdata()
    {
    }

    public static logdata Init(string o, string s)
    {
        logdata data = new logdata();
        data.output = o;
        data.stack = s;
        return data;
    }

    public void Show()
    {
        GUILayout.Label(output);
        GUILayout.Label(stack);
    }
}
