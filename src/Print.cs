/*
 * Logs all the given values on a single debug line, separated by commas.
 */
using UnityEngine;

public static class Print {

    public static void Out(params object[] values)
    {
        string s = string.Empty;
        for (int i = 0; i < values.Length; i++)
        {
            if (i > 0) s += ", ";
            s += string.Empty + values[i] ;
        }
        Debug.Log(s);
    }
}
