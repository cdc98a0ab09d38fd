/*
 * On every enable, reloads the four sponsor logos from the config folder into the four RawImage
 * slots, using the blank texture for any missing file. Each loaded logo is resized to 100 units
 * tall, with its width scaled to keep the image's aspect ratio.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace DorriTraScripts
{
    public class SponsorsInGameScene : MonoBehaviour
    {
        [SerializeField]
        private RawImage[] sponsorImages;
        [SerializeField]
        private Texture blankSponsor;

        private string[] paths = new string[]
            {"config/sponsor1.png", "config/sponsor2.png", "config/sponsor3.png", "config/sponsor4.png"};

        void OnEnable()
        {
            LoadImagesFromDisk();
        }

        private void LoadImagesFromDisk()
        {
            for (int i = 0; i < 4; i++)
            {
                // The texture of the previous enable is released before the file is read again.
                if (sponsorImages[i].texture != blankSponsor) Destroy(sponsorImages[i].texture);
                Texture2D tex = null;
                // The check uses the current directory while ReadAllBytes uses the relative path;
                // both resolve to the same file because .NET resolves relative paths against the
                // current directory.
                if (File.Exists(Path.Combine(Environment.CurrentDirectory, paths[i])))
                {
                    byte[] fileData = File.ReadAllBytes(paths[i]);
                    tex = new Texture2D(2, 2, TextureFormat.Alpha8, false);
                    // LoadImage decodes PNG or JPEG data and resizes the texture to the decoded
                    // image's dimensions.
                    tex.LoadImage(fileData);
                    sponsorImages[i].texture = tex;
                    // Integer math fixes the height at 100: a 400x200 image gives a size of
                    // 200x100.
                    sponsorImages[i].GetComponent<RectTransform>().sizeDelta = new Vector2(tex.width * 100 / tex.height, 100);
                }
                else
                    sponsorImages[i].texture = blankSponsor;
            }
        }
    }
}
