/*
 * Encrypts a string to Base64 DES ciphertext and back, using one static key string as both the DES
 * key and the IV. Text is converted with the system default encoding, so Decrypt restores it only
 * where that encoding matches the one Encrypt used. Invalid Base64 makes Decrypt throw
 * FormatException, and ciphertext made with another key usually fails with CryptographicException
 * when the final block is flushed.
 */
using System;

namespace Common
{
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    public class DESEncrypt
    {
        #region ========加密========
        /// <summary>
        /// DES needs an 8-byte key and IV, so the ASCII form of this string must be exactly 8 bytes
        /// or setting Key throws.
        /// </summary>
        private static string sKey = "KEY_HERE";

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="str">明文（待加密）</param>
        /// <returns></returns>
        public static string Encrypt(string str)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();//声明 DES 加密服务对象 des
            byte[] inputByteArray = Encoding.Default.GetBytes(str); //实例化 数组 inputByteArray  ，将字符串 str 放入 inputByteArray 中
            des.Key = ASCIIEncoding.ASCII.GetBytes(sKey);//将字符串 sKey 按 ASCII 编码放入 des.Key 中
            des.IV = ASCIIEncoding.ASCII.GetBytes(sKey);//将字符串 sKey 按 ASCII 编码放入 des.IV 中
            MemoryStream ms = new MemoryStream();//实例化内存流ms
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);//将 数据 加密流 写入到内存流中
            cs.Write(inputByteArray, 0, inputByteArray.Length);//从 inputByteArray 中第 0 个字节开始读取，读取 inputbyteArray.Length 个字节
            // The default CBC mode with PKCS7 padding fills out whole 8-byte blocks: 5 input bytes
            // give 8 cipher bytes and 12 Base64 characters, while 8 input bytes give 16 bytes and
            // 24 characters.
            cs.FlushFinalBlock(); //刷新加密流，将剩余数据写入内存流
            return Convert.ToBase64String(ms.ToArray()); //输出字符串.

        }
        #endregion

        #region ======= 解密=========
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="pToDecrypt">密文（待解密）</param>
        /// <returns></returns>
        public static string Decrypt(string pToDecrypt)
        {
            //声明 DES 加密服务对象 des
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            //将字符串 pToDecrypt 转换为 byte 数组，存入到 inputByteArray 中
            byte[] inputByteArray = Convert.FromBase64String(pToDecrypt);
            //将解密服务对象 des 的 key 赋值为 sKey 中字符的 ASCII 编码字节组
            des.Key = ASCIIEncoding.ASCII.GetBytes(sKey);
            //将解密服务对象 des 的 IV 赋值为 sKey 中字符的 ASCII 编码字节组
            des.IV = ASCIIEncoding.ASCII.GetBytes(sKey);
            //实例化一个内存流对象
            MemoryStream ms = new MemoryStream();
            //使用内存流实例化解密流对象，传入的参数有 内存流对象 , 解密服务对象 des 所创建的解密器
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
            //将 inputbyteArray 中的信息写入到 内存流中 按照 0 ~ inputByteArray.Length = 0 ~ 流的长度的顺序
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            //将剩余数据写入内存流
            cs.FlushFinalBlock();
            //按系统默认编码返回从内存流中读出的字符串
            return Encoding.Default.GetString(ms.ToArray());


        }
        #endregion
    }
}
