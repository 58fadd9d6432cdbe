/*
 * Saves an object of reference type T, or a List of them, to a file with BinaryFormatter and reads
 * it back, and each write replaces the whole file. A file must be read with the method that
 * matches how it was written. ReserializeList on a file saved by Serialize yields null instead of
 * throwing, because both readers cast with as.
 */
namespace Common
{
    using System;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Collections.Generic;

    /// <summary>
    /// 序列化和反序列化工具类
    /// 泛型T规定传参必须首先是Class类型的
    /// 
    /// </summary>
    public static class SerializableHelp<T> where T : class
    {
        /// <summary>
        /// 序列化 对象到文件地址
        /// T类型的对象必须添加[Serializable]
        /// </summary>
        /// <param name="obj">想序列化的对象</param>
        /// <param name="fileSavePath">保存为文件的地址</param>
        public static void Serialize(T obj, string fileSavePath)
        {
            // FileMode.Create truncates an existing file, and T and everything it references must
            // be marked Serializable or Serialize throws, which leaves the file truncated or
            // partly written.
            using (FileStream fs = new FileStream(fileSavePath, FileMode.Create))
            {
                BinaryFormatter b = new BinaryFormatter();
                b.Serialize(fs, obj);
            }
        }
        /// <summary>
        /// 反序列化给T类型
        /// </summary>
        /// <param name="fileSavePath">序列化后的对象</param>
        public static T Reserialize(string fileSavePath)
        {
            // FileMode.Open throws FileNotFoundException when the file does not exist.
            using (FileStream fs = new FileStream(fileSavePath, FileMode.Open))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                return formatter.Deserialize(fs) as T;
            }
        }

        /// <summary>
        /// 序列化结合
        /// </summary>
        /// <param name="fileSavePath"></param>
        public static void SerializeList(List<T> obj, string fileSavePath)
        {
            using (FileStream fs = new FileStream(fileSavePath, FileMode.Create))
            {
                BinaryFormatter b = new BinaryFormatter();
                b.Serialize(fs, obj);
            }
        }
        /// <summary>
        /// 反序列化结合
        /// </summary>
        /// <param name="fileSavePath"></param>
        /// <returns></returns>
        public static List<T> ReserializeList(string fileSavePath)
        {
            using (FileStream fs = new FileStream(fileSavePath, FileMode.Open))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                return formatter.Deserialize(fs) as List<T>;
            }
        }
    }
}
