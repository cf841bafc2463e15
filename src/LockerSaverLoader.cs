/*
 * Stores LockerData in locker.sav under the application's persistent data folder using
 * BinaryFormatter. Loading goes through a binder that admits only LockerData, its Item class and
 * Item arrays, and throws for any other type name in the stream. Loaded data is then reshaped to
 * the requested category count and per-category lengths, keeping old values and zero-filling new
 * slots, and is saved back only when something changed. With no file, a fresh all-zero LockerData
 * is returned without saving.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public static class LockerSaverLoader
{
    private sealed class LockerDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(LockerData).FullName)
            {
                return typeof(LockerData);
            }
            if (typeName == typeof(LockerData.Item).FullName)
            {
                return typeof(LockerData.Item);
            }
            if (typeName == typeof(LockerData.Item[]).FullName)
            {
                return typeof(LockerData.Item[]);
            }
            throw new SerializationException("Unexpected type in locker data: " + typeName);
        }
    }

    public static void SaveData(LockerData data)
    {
        Debug.Log("SaveData - LockerData");
        BinaryFormatter bf = new BinaryFormatter();
        // FileMode.Create replaces any existing save.
        FileStream file = new FileStream(Application.persistentDataPath + "/locker.sav", FileMode.Create);

        bf.Serialize(file, data);
        file.Close();
    }

    public static LockerData LoadData(int typesCount, int[] typesLenght)
    {
        if (File.Exists(Application.persistentDataPath + "/locker.sav"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new LockerDataBinder();
            FileStream file = new FileStream(Application.persistentDataPath + "/locker.sav", FileMode.Open);
            LockerData data = bf.Deserialize(file) as LockerData;
            file.Close();

            bool doSave = false;

            #region Control for after updates cases (This will disappear when lockers settle down)
            //Check types count
            if (typesCount != data.type.Length)
            {
                // Categories past the old count get new zeroed arrays, and old categories beyond
                // typesCount are dropped. Example: saved data with 4 categories and typesCount 5
                // keeps categories 0 to 3 and adds category 4 sized typesLenght[4].
                LockerData.Item[] newData = new LockerData.Item[typesCount];
                for (int i = 0; i < typesCount; i++)
                {
                    if (i < data.type.Length)
                    {
                        newData[i] = data.type[i];
                    }
                    else
                    {
                        newData[i] = new LockerData.Item();
                        newData[i].item = new int[typesLenght[i]];
                        for (int j = 0; j < typesLenght[i]; j++)
                        {
                            newData[i].item[j] = 0;
                        }
                    }
                }
                data.type = newData;
                doSave = true;
            }

            //check type items counts
            for (int i = 0; i < data.type.Length; i++)
            {
                // Each category is truncated or padded to its expected length; an old length of 3
                // with an expected 5 copies three values and adds two zeros. typesLenght needs an
                // entry for every category.
                if (data.type[i].item.Length != typesLenght[i])
                {
                    int[] newTypeItem = new int[typesLenght[i]];
                    for (int j = 0; j < typesLenght[i]; j++)
                    {
                        if (j < data.type[i].item.Length)
                        {
                            newTypeItem[j] = data.type[i].item[j];
                        }
                        else
                        {
                            newTypeItem[j] = 0;
                        }
                    }
                    data.type[i].item = newTypeItem;
                    doSave = true;
                }
            }
            #endregion

            if (doSave)
            {
                SaveData(data);
            }

            return data;
        }
        else
        {
            return new LockerData(typesCount, typesLenght);
        }
    }
}
