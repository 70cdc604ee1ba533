using System;
using System.IO;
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
        using (Stream stream = File.OpenWrite(Application.persistentDataPath + "/" + filename))
        {
            var binFormatter = new BinaryFormatter();
            binFormatter.Serialize(stream, data);
        }
    }
}
