/*
 * Saves and loads a PrefData of named ints, strings and floats as one BinaryFormatter file,
 * prefSaver.sav, under Application.persistentDataPath. LoadData installs PrefDataBinder, so every
 * type named in the stream must pass IsAllowed or deserialization throws SerializationException. A
 * missing file yields an empty PrefData.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

[Serializable]
public class PrefData
{
    public Dictionary<string, int> integers;
    public Dictionary<string, string> strings;
    public Dictionary<string, float> floats;

    public PrefData()
    {
        integers = new Dictionary<string, int>();
        strings = new Dictionary<string, string>();
        floats = new Dictionary<string, float>();
    }
}

public static class PrefLoaderSaver
{
    private sealed class PrefDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);

            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Unexpected type in preference data: " + typeName);
            }

            return type;
        }

        /// <summary>
        /// PrefData is accepted before the core-assembly test, which would reject it. Arrays
        /// recurse on their element type and generics on every argument. Other core types pass only
        /// as primitives, string or System.Collections.Generic types, so
        /// Dictionary&lt;string,int&gt; qualifies and a type from another assembly does not.
        /// </summary>
        private static bool IsAllowed(Type type)
        {
            if (type == typeof(PrefData))
            {
                return true;
            }

            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }

            if (type.Assembly != typeof(object).Assembly)
            {
                return false;
            }

            if (type.IsGenericType)
            {
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }
            }

            return type.IsPrimitive || type == typeof(string) || type.Namespace == "System.Collections.Generic";
        }
    }

    public static void SaveData(PrefData data)
    {
        // All-empty data writes nothing and leaves any earlier file in place; otherwise
        // FileMode.Create overwrites it.
        if (data.integers.Count == 0 && data.strings.Count == 0 && data.floats.Count == 0)
        {
            return;
        }

        BinaryFormatter formatter = new BinaryFormatter();
        FileStream file = new FileStream(Application.persistentDataPath + "/prefSaver.sav", FileMode.Create);

        formatter.Serialize(file, data);
        file.Close();
    }

    public static PrefData LoadData()
    {
        if (File.Exists(Application.persistentDataPath + "/prefSaver.sav"))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new PrefDataBinder();
            FileStream file = new FileStream(Application.persistentDataPath + "/prefSaver.sav", FileMode.Open);
            // as yields null when the root object is an allowed type other than PrefData.
            PrefData data = formatter.Deserialize(file) as PrefData;
            file.Close();

            return data;
        }
        else
        {
            return new PrefData();
        }
    }
}
