/*
 * At start, loads an image file found relative to the working directory into a RawImage, then
 * sizes it to 100 units tall while keeping its aspect ratio.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class LoadImageFromDisk : MonoBehaviour
{
    [SerializeField] string localPath;

    [SerializeField] RawImage thisImage;

    private void Start()
    {
        Texture2D texture = null;
        string path = Path.Combine(System.Environment.CurrentDirectory, localPath);
        
        if (File.Exists(path))
        {
            byte[] fileData = File.ReadAllBytes(localPath);
            // The 2x2 size and the format are placeholders; LoadImage resizes the texture to fit
            // the decoded image.
            texture = new Texture2D(2, 2, TextureFormat.Alpha8, false);
            texture.LoadImage(fileData);
            thisImage.texture = texture;
            // This is integer arithmetic: a 1920x1080 image gives a width of 192000/1080 = 177.
            thisImage.GetComponent<RectTransform>().sizeDelta = new Vector2(texture.width * 100 / texture.height, 100);
        }
    }
}
