/*
 * Writes and reads one object per file under Application.persistentDataPath with BinaryFormatter.
 * Reading goes through SaveBinder, which admits only the save classes and the collections they
 * hold. A missing file, a rejected type, any read error or a result of another type all make Load
 * return null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Serializer {

    public static T Load<T>(string filename) where T : class{
        // filename name and location.
        if (File.Exists(Application.persistentDataPath + "/" + filename)){
            try{
                using (Stream stream = File.OpenRead(Application.persistentDataPath + "/" + filename))
                {
                    // Binary Formatter
                    var binFormatter = new BinaryFormatter();
                    binFormatter.Binder = new SaveBinder();
                    return binFormatter.Deserialize(stream) as T;
                }
            }
            catch (Exception e){
                Debug.Log(e.Message);
            }
        }
        return null;
    }

    public static void Save<T>(string filename, T data) where T : class
    {
        // File.Create overwrites any existing file; writing needs no binder, and only reading
        // checks types.
        using (Stream stream = File.Create(Application.persistentDataPath + "/" + filename))
        {
            var binFormatter = new BinaryFormatter();
            binFormatter.Serialize(stream, data);
        }
    }

    /// <summary>Lets through only the types a save holds: the saved classes and their int lists and maps.</summary>
    public class SaveBinder : SerializationBinder
    {
        /// <summary>
        /// Dictionary&lt;int, int&gt; serializes its comparer and its key-value pairs, so those
        /// types must be listed beside it.
        /// </summary>
        static readonly Type[] allowed = { typeof(DataGameContinues), typeof(DataSaveCloud), typeof(List<int>), typeof(Dictionary<int, int>),
            typeof(KeyValuePair<int, int>), EqualityComparer<int>.Default.GetType() };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // An unresolved name yields null, which is not in the list, so it is rejected too.
            Type type = Type.GetType(typeName + ", " + assemblyName, false);
            if (Array.IndexOf(allowed, type) < 0)
                throw new SerializationException(typeName + " is not save data");
            return type;
        }
    }
}
