/*
 * Dumps every public static field of every type in the executing assembly, inherited ones included
 * through FlattenHierarchy, as tab-separated rows under a header line. Each row holds the value's
 * ToString with newlines turned into spaces, so a row never spans two lines. A supplemental column
 * holds a collection size when one can be found. Progress is written to the Unity log once per
 * type.
 */
using System;
using System.Reflection.Emit;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class ReflectionLogger
{
    public static void LogStaticVariableValuesToStringBuilder(StringBuilder Builder)
    {
        Assembly executingAssembly = Assembly.GetExecutingAssembly();
        string assemblyName = executingAssembly.GetName().Name;
        Builder.Append("Assembly\tType\tFieldName\tFieldType\tFieldValue\tFieldSupplementalValue").AppendLine();

        string typeName;

        object value;

        string valueString;

        string supplementalValueString;

        Type[] types = executingAssembly.GetTypes();
        Debug.Log("Assembly name:" + assemblyName + " (" + types.Length + " types)");
        foreach (Type t in types)
        {
            typeName = t.Name;
            FieldInfo[] fields = t.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            Debug.Log("Type name:" + typeName + " (" + fields.Length + " fields)");
            foreach (FieldInfo f in fields)
            {
                // The target is null because the fields are static.
                value = f.GetValue(null);
                valueString = (value == null) ? "null" : value.ToString().Replace('\n', ' ');
                supplementalValueString = "";
                if (value != null)
                {
                    // Array types are never value types, so the object[] cast always runs. For
                    // arrays whose elements are value types the cast throws, the catch logs the
                    // element type name, and the supplemental column stays empty.
                    if (f.FieldType.IsArray)
                    {
                        try
                        {
                            if (f.FieldType.IsValueType)
                            {
                                ValueType[] asArray = (ValueType[])value;
                                supplementalValueString = asArray.Length.ToString();
                            }
                            else
                            {
                                object[] asArray = (object[])value;
                                supplementalValueString = asArray.Length.ToString();
                            }
                        }
                        catch { Debug.Log(f.FieldType.GetElementType().Name); }
                    }
                    else
                    {
                        // A non-array reports a public Count property only when it returns an int;
                        // for example, a List with 3 items gives "3".
                        PropertyInfo itemsProperty = f.FieldType.GetProperty("Count");
                        if (itemsProperty != null)
                        {
                            object itemsCount = itemsProperty.GetValue(value, null);
                            if (itemsCount is int)
                            {
                                int asCount = (int)itemsCount;
                                supplementalValueString = asCount.ToString();
                            }
                        }
                    }
                }
                Builder.Append(assemblyName).Append('\t').Append(typeName).Append('\t').Append(f.Name).Append('\t').Append(f.FieldType.Name).Append('\t').Append(valueString).Append('\t').Append(supplementalValueString).AppendLine();
            }
        }
    }
}
