/*
 * Saves, loads and deletes objects as BinaryFormatter files, each named after a key with a ".dat"
 * extension in the persistent data folder.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace GARRETRA
{
    public static class SerializationManager
    {
        /// <summary>
        /// Read once when the class is first used, so every call shares the same folder.
        /// </summary>
        private static string _root = Application.persistentDataPath + "/";
        private static string _ext = ".dat";

        /// <summary>
        /// File.Create overwrites an existing file of that name, and BinaryFormatter throws unless
        /// T's runtime type is marked Serializable.
        /// </summary>
        public static void Save<T>(string fileName, T data)
        {
            var bf = new BinaryFormatter();
            var file = File.Create(_root + fileName + _ext);
            bf.Serialize(file, data);
            file.Close();

            Debug.LogFormat("Save File {0} Success", fileName);
        }

        public static T Load<T>(string fileName)
        {
            if (File.Exists(_root + fileName + _ext))
            {
                var bf = new BinaryFormatter();
                var file = File.Open(_root + fileName + _ext, FileMode.Open);
                T data = (T)bf.Deserialize(file);
                file.Close();

                return data;
            }

            Debug.LogErrorFormat("File {0} Not Found", fileName + _ext);
            // A missing file is logged and yields default(T): null for reference types, zero for
            // numbers.
            return default(T);
        }

        public static void Delete(string fileName)
        {
            if (File.Exists(_root + fileName + _ext))
            {
                File.Delete(_root + fileName + _ext);
            }

            // Logs success even when no file existed, because the delete is simply skipped in that
            // case.
            Debug.LogFormat("Delete File {0} Success", fileName);
        }
    }
}
