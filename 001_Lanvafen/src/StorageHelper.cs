/*
 * Stores objects on disk as XXTEA-encrypted JSON, using a key set on the inspector field and
 * copied into the static Key in Awake. Read, Save and Delete map a logical name to an MD5-hashed
 * file name under MJPath.PersistentDataFilePath. SaveBinary and ReadBinary instead wrap the
 * encrypted string in a BinaryFormatter stream at a path the caller gives, and read it back
 * through a binder that accepts only string.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class StorageHelper:MonoBehaviour
{
    public string key;
    public static string Key;

    void Awake()
    {
        Key = key;
    }

    /// <summary>
    /// A missing or empty file yields new T(), or default(T) when nullable is true; a file that
    /// fails to decrypt or parse is deleted and the same fallback is returned.
    /// </summary>
    public static T Read<T>(string fileName,bool nullable = false) where T : new()
    {
        string path = Md5Hash.GetMd5Hash(fileName);//获取文件的Md5

        string str = string.Empty;
        if (File.Exists(MJPath.PersistentDataFilePath + path))
        {
            str = File.ReadAllText(MJPath.PersistentDataFilePath + path);
        }

        if (!string.IsNullOrEmpty(str))
        {
            try
            {
                return MJLitJson.JsonMapper.ToObject<T>(XXTEA.NetDecrypt(str, Key));
            }
            catch
            {
                Debug.LogError("对象转换出错，执行清理操作!");
                Delete(fileName);
                return nullable?default(T):new T();
            }
        }
        else
        {
            return nullable?default(T):new T();
        }
    }

    public static void Save(object obj, string fileName)
    {
        fileName = Md5Hash.GetMd5Hash(fileName);//获取文件的Md5

        string str = XXTEA.NetEncrypt(MJLitJson.JsonMapper.ToJson(obj), Key);
        // Overwrites any existing file with the same hashed name.
        File.WriteAllText(MJPath.PersistentDataFilePath + fileName, str);
    }

    public static void Delete(string fileName)
    {
        fileName = Md5Hash.GetMd5Hash(fileName);//获取文件的Md5
        File.Delete(MJPath.PersistentDataFilePath + fileName);
    }

    public static byte[] ReadAllBytes(string fileName)
    {
        string path = Md5Hash.GetMd5Hash(fileName);//获取文件的Md5
        if (File.Exists(MJPath.PersistentDataFilePath + path))
        {
            return File.ReadAllBytes(MJPath.PersistentDataFilePath + path);
        }
        else
        {
            Debug.LogError("数据读取失败!");
            return null;
        }
    }

    /// <summary>
    /// Returns the file's raw bytes, still encrypted, just as ReadAllBytes does, or null when the
    /// file is absent.
    /// </summary>
    public static byte[] ReadEncryptBytes(string fileName)
    {
        string path = Md5Hash.GetMd5Hash(fileName);//获取文件的Md5
        if (File.Exists(MJPath.PersistentDataFilePath + path))
        {
            return File.ReadAllBytes(MJPath.PersistentDataFilePath + path);
        }
        else
        {
            Debug.LogError("数据读取失败!");
            return null;
        }
    }

    /// <summary>
    /// Works in memory only: the result is the UTF-8 bytes of the encrypted JSON string, and
    /// nothing is written to disk.
    /// </summary>
    public static byte[] ReadEncryptBytes<T>(T obj) {
        System.Text.UTF8Encoding en = new System.Text.UTF8Encoding();
        byte[] dataBytes = en.GetBytes(XXTEA.NetEncrypt(MJLitJson.JsonMapper.ToJson(obj), Key));
        return dataBytes;
    }

    public static void SaveBinary(object obj,string path)
    {
        string objstr = XXTEA.NetEncrypt(MJLitJson.JsonMapper.ToJson(obj), Key);

        // FileMode.Create truncates any existing file at path.
        FileStream fileStream = new FileStream(path, FileMode.Create);

        // Construct a BinaryFormatter and use it to serialize the data to the stream.
        BinaryFormatter formatter = new BinaryFormatter();

        try
        {
            // Only the encrypted string is serialized, which is what lets ReadBinary limit its
            // binder to string.
            formatter.Serialize(fileStream, objstr);
        }
        catch (SerializationException e)
        {
            Debug.Log("Failed to serialize. Reason: " + e.Message);
            throw;
        }
        finally
        {
            fileStream.Close();
        }
    }

    public static T ReadBinary<T>(string path) where T : new()
    {
        if (File.Exists(path))
        {
            FileStream fileStream = new FileStream(path, FileMode.Open);

            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // Any type other than string in the stream throws SerializationException, which is
                // logged and rethrown.
                formatter.Binder = new StringOnlyBinder();

                return MJLitJson.JsonMapper.ToObject<T>(XXTEA.NetDecrypt((string)formatter.Deserialize(fileStream), Key));
            }
            catch (SerializationException e)
            {
                Debug.Log("Failed to deserialize. Reason: " + e.Message);
                throw;
            }
            finally
            {
                fileStream.Close();
            }
        }
        else
        {
            // A missing file yields new T(); unlike Read, there is no nullable option.
            return new T();
        }
    }

    public static string TimeStamp
    {
        get
        {
            // Milliseconds since the Unix epoch in UTC, as a decimal string.
            return System.Convert.ToInt64((System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds).ToString();
        }
    }

    private sealed class StringOnlyBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(string).FullName)
            {
                return typeof(string);
            }
            throw new SerializationException("Unexpected type: " + typeName);
        }
    }
}
