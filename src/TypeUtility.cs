/*
 * Looks up a Type by simple or full name across every assembly loaded in the current app domain.
 * It returns the first match, or null when nothing matches or the name is null or empty.
 */
using System;
using System.Reflection;
using UnityEngine;

public class TypeUtility : MonoBehaviour
{
    public static Type FindType(string typeName, bool useFullName = false, bool ignoreCase = false)
    {
        if (string.IsNullOrEmpty(typeName))
            return null;
        // Names are compared using the current culture, ignoring case only when ignoreCase is set.
        // With useFullName false, types that share a simple name in different namespaces resolve
        // to whichever is found first.
        var stringComparison = ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
        if (useFullName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            foreach (var t in assembly.GetTypes())
                if (string.Equals(t.FullName, typeName, stringComparison))
                    return t;
        }
        else
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            foreach (var t in assembly.GetTypes())
                if (string.Equals(t.Name, typeName, stringComparison))
                    return t;
        }
        return null;
    }
}
