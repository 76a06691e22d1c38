/*
 * Static helpers for writing debug text files, reading a camera's render into a texture, creating
 * blank textures, and hashing strings to lowercase hex.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class MiscUtils : MonoBehaviour
{
    public static void WriteToFile(string path, string content)
    {
        // Outside the editor, only development builds write anything.
        if (!Application.isEditor && !Debug.isDebugBuild)
        {
            return;
        }
        
        using (Stream f = File.Open(path, FileMode.OpenOrCreate))
        {
            byte[] bytes = new UTF8Encoding(true).GetBytes(content);
            // OpenOrCreate keeps existing bytes, so truncating first stops shorter content from
            // leaving the old file's tail behind.
            f.SetLength(0);
            f.Write(bytes, 0, bytes.Length);
        }
    }
    
    public static Texture2D CaptureImage(Camera camera, int width, int height)
    {
        Texture2D image = new Texture2D(width, height);
        
        camera.Render();
        
        // ReadPixels copies from the active render texture, so the camera's target is made active
        // for the read and reset afterwards.
        RenderTexture.active = camera.targetTexture;
        image.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        image.Apply();
        RenderTexture.active = null;
        
        return image;
    }
    
    public static Texture2D CreateEmptyTexture(int width, int height)
    {
        TextureFormat format = TextureFormat.RGBA32;
        Texture2D tex = new Texture2D(width, height, format, false);
        
        tex.filterMode = FilterMode.Bilinear;
        tex.wrapMode = TextureWrapMode.Clamp;
        return tex;
    }
    
    public static string GetSha1Hash(string rawData)
    {
        // BitConverter yields dash-separated uppercase pairs; stripping dashes and lowering gives
        // 40 hex characters here and 32 for MD5.
        return BitConverter.ToString(new SHA1CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(rawData))).Replace("-", string.Empty).ToLower();
    }
    
    public static string GetMd5Hash(string rawData)
    {
        return BitConverter.ToString(new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(rawData))).Replace("-", string.Empty).ToLower();
    }
}
