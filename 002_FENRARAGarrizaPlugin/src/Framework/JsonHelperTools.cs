/*
 * Converts objects to and from JSON strings and re-indents JSON text. ObjectToJson and
 * JsonToObject use the data contract serializer, passing UTF-8 bytes through a memory stream. The
 * formatting helpers parse with Json.NET and write the result back out indented.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace FENRARA.Garriza.Plugin.Framework
{
    /// <summary>
    /// Json转换工具类
    /// </summary>
    public class JsonHelperTools
    {
        /// <summary>
        /// 将对象转为json格式字符串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ObjectToJson(object obj)
        {
            // The serializer is built from the runtime type, so a derived object is written as its
            // own type rather than as a declared base type; a null argument throws here.
            DataContractJsonSerializer json = new DataContractJsonSerializer(obj.GetType());
            using (MemoryStream stream = new MemoryStream())
            {
                json.WriteObject(stream, obj);
                byte[] data = new byte[stream.Length];
                // Rewinds the stream after writing so that the whole buffer is read back from the
                // start before it is decoded as UTF-8.
                stream.Position = 0;
                stream.Read(data, 0, (int)stream.Length);

                return Encoding.UTF8.GetString(data);
            }
        }
       
        /// <summary>
        /// 将json字符串转为对象
        /// </summary>
        /// <param name="jsonString">对象json字符串</param>
        /// <typeparam name="T">对象类型</typeparam>
        /// <returns></returns>
        public static T JsonToObject<T>(string jsonString)
        {
            var deserializer = new DataContractJsonSerializer(typeof(T));
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
            {
                return (T)deserializer.ReadObject(ms);
            }
        }
        /// <summary>
        /// 格式化json字符串
        /// </summary>
        /// <param name="sourJsonStr">json字符串</param>
        /// <returns></returns>
        public static string FormatJsonStr(string sourJsonStr)
        {
            // Parses into Json.NET's untyped object model and serializes it again with
            // indentation, so the output spacing does not depend on the input.
            object jsonObj = JsonConvert.DeserializeObject(sourJsonStr);
            return FormatJsonString(jsonObj);
        }

        private static string FormatJsonString(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.Indented);
        }
        #region  Json格式化  
        /// <summary>  
        /// Json字符串格式化并输出(Formatting)  
        /// 需要应用Newtonsoft.Json.dll中  Newtonsoft.Json.Linq;Newtonsoft.Json;  
        /// </summary>  
        /// <param name="str"></param>  
        /// <returns></returns>  
        public static string ConvertJsonString(string str)
        {
            try
            {
                JsonSerializer serializer = new JsonSerializer();
                //读取JSON对象  
                JsonTextReader reader = new JsonTextReader(new StringReader(str));
                // Parse errors are caught below and return null, whereas FormatJsonStr lets them
                // propagate.
                object o = serializer.Deserialize(reader);
                if (o != null)
                {
                    StringWriter strWriter = new StringWriter();
                    //声明一个JsonTextWriter对象  
                    JsonTextWriter jw = new JsonTextWriter(strWriter)
                    {
                        //格式化  
                        Formatting = Newtonsoft.Json.Formatting.Indented,
                        //缩进  
                        Indentation = 4,
                        //缩进字符  
                        IndentChar = ' '
                    };
                    //序列化JSON对象字符串  
                    serializer.Serialize(jw, o);
                    return strWriter.ToString();
                }
                // When parsing yields null, as with the JSON literal null, the input is returned
                // unchanged.
                return str;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion  
    }
}
