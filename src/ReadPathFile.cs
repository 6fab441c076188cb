using System;
using System.IO;
using System.Text;
using UnityEngine.Networking;
using UnityEngine;

public class ReadPathFile : MonoBehaviour
{
    static ReadPathFile Inst;

    string LoaclPath;
    string OnlinePath;

    public static ReadPathFile Instance { get => Inst;  }
    private void Awake()
    {
        Inst = this;
    }
    /// <summary>
    /// Downloads the file at the given path and returns its size in kilobytes.
    /// </summary>
    /// <param name="path"></param>
    public double ReadLocalJson(string path)
    {
      
            using UnityWebRequest request = UnityWebRequest.Get(path);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SendWebRequest();
            // Blocks the calling thread until the request finishes, so the size below is final
            // when read.
            while (!request.isDone)
            {

            }
            Debug.Log(Math.Ceiling(request.downloadedBytes / 1024.0).ToString() +"online");
        // Rounds up to whole kilobytes: 1025 bytes gives 2, and 0 bytes gives 0.
        return (Math.Ceiling(request.downloadedBytes / 1024.0));

    }
    /// <summary>
    /// Reads the local file at the given path and returns its size in kilobytes.
    /// </summary>
    /// <param name="path"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public double ReadLocalJson(string path , string name)
    {

        if (HasPath(path))
        {
            using (StreamReader loadReader = new StreamReader(path))
            {
                // Counts the UTF-8 encoding of the decoded text, which can differ from the byte
                // count on disk.
                byte[] _fileBytes = Encoding.UTF8.GetBytes(loadReader.ReadToEnd());
                Debug.Log(Math.Ceiling(_fileBytes.Length / 1024.0).ToString()+ "Local");
                return (Math.Ceiling(_fileBytes.Length / 1024.0));
            }
           
        }
        else
        {
            // A missing file reports 0, the same as an empty file.
            return 0;
        }
    }

    public bool HasPath(string path)
    {
        if (File.Exists(path))
        {
            return true;
        }
        else
        {
            return false;
        }
    }


}
