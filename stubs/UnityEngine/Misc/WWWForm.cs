// Stand-in for Unity's engine: UnityEngine.WWWForm, form fields encoded as Unity posts them: url-encoded, or multipart/form-data
// once binary data is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each field as one entry in four parallel lists and encodes only when data is read:
    /// url-encoded name=value pairs joined by "&amp;", or, once any binary data has been added,
    /// multipart parts split by a boundary fixed for the form, the same one that headers names.
    /// </summary>
    public class WWWForm
    {
        private readonly List<string> fieldNames = new List<string>();
        private readonly List<byte[]> fieldData = new List<byte[]>();
        private readonly List<string> fileNames = new List<string>();
        private readonly List<string> mimeTypes = new List<string>();
        private readonly string boundary = Guid.NewGuid().ToString("N");
        private bool containsFiles;

        public void AddField(string fieldName, string value)
        {
            AddPart(fieldName, Encoding.UTF8.GetBytes(value ?? string.Empty), null, "text/plain; charset=\"utf-8\"");
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            containsFiles = true;
            AddPart(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
        }

        /// <summary>A new dictionary each time, holding the Content-Type that goes with data.</summary>
        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                result["Content-Type"] = containsFiles ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded";
                return result;
            }
        }

        public byte[] data
        {
            get
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    if (containsFiles) WriteMultipart(stream);
                    else WriteUrlEncoded(stream);
                    return stream.ToArray();
                }
            }
        }

        private void AddPart(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            fieldNames.Add(fieldName);
            fieldData.Add(contents);
            fileNames.Add(fileName);
            mimeTypes.Add(mimeType);
        }

        private void WriteUrlEncoded(MemoryStream stream)
        {
            for (int i = 0; i < fieldNames.Count; i++)
            {
                if (i > 0) stream.WriteByte((byte)'&');
                Write(stream, WebUtility.UrlEncode(fieldNames[i]) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(fieldData[i])));
            }
        }

        private void WriteMultipart(MemoryStream stream)
        {
            for (int i = 0; i < fieldNames.Count; i++)
            {
                Write(stream, "--" + boundary + "\r\n");
                string disposition = "Content-Disposition: form-data; name=\"" + fieldNames[i] + "\"";
                if (fileNames[i] != null) disposition += "; filename=\"" + fileNames[i] + "\"";
                Write(stream, disposition + "\r\nContent-Type: " + mimeTypes[i] + "\r\n\r\n");
                stream.Write(fieldData[i], 0, fieldData[i].Length);
                Write(stream, "\r\n");
            }
            Write(stream, "--" + boundary + "--\r\n");
        }

        private static void Write(MemoryStream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
