/*
 * Manages the four sponsor logos stored as config/sponsor1.png to sponsor4.png. AddSponsor opens a
 * file browser and copies the picked image to the slot's path, and RemoveSponsor deletes a slot's
 * file. LoadImagesFromDisk rebuilds all four RawImage slots and the logo count from the files
 * present. The count property keeps the buttons in step: remove shows only with at least one logo,
 * add only with fewer than four.
 */
using System;
using System.IO;
using SimpleFileBrowser;
using UnityEngine;
using UnityEngine.UI;

namespace DorriTraScripts
{
    public class SponsorsManager : MonoBehaviour
    {
        [SerializeField]
        private RawImage[] sponsorImages;
        [SerializeField]
        private Texture blankSponsor;
        [SerializeField]
        private GameObject addSponsorButton;
        [SerializeField]
        private GameObject removeSponsorButton;

        private string[] paths = new string[]
            {"config/sponsor1.png", "config/sponsor2.png", "config/sponsor3.png", "config/sponsor4.png"};

        private int _sponsorsNumber;

        /// <summary>
        /// Setting the count also toggles both buttons, so every change goes through this property
        /// rather than the field.
        /// </summary>
        private int SponsorsNumber
        {
            get => _sponsorsNumber;
            set
            {
                _sponsorsNumber = value;
                removeSponsorButton.SetActive(_sponsorsNumber > 0);
                addSponsorButton.SetActive(_sponsorsNumber < 4);
            }
        }

        private void Start()
        {
            SponsorsNumber = 0;
            LoadImagesFromDisk();
        }

        /// <summary>
        /// i is 1-based: slot 1 maps to sponsorImages[0] and sponsor1.png. The image resets to
        /// blank even when no file existed.
        /// </summary>
        public void RemoveSponsor(int i)
        {
            if (sponsorImages[i - 1].texture != blankSponsor) Destroy(sponsorImages[i - 1].texture);
            sponsorImages[i - 1].texture = blankSponsor;
            // Only a slot that held a logo lowers the count.
            if (File.Exists(Path.Combine(Environment.CurrentDirectory, paths[i - 1])))
            {
                File.Delete(Path.Combine(Environment.CurrentDirectory, paths[i - 1]));
                SponsorsNumber--;
            }
        }

        /// <summary>
        /// The filter limits picks to PNG and JPEG images, and a Users quick link is added. The
        /// 1-based slot becomes a 0-based index for the coroutine.
        /// </summary>
        public void AddSponsor(int i)
        {
            FileBrowser.SetFilters(false, new FileBrowser.Filter("Images", ".png", ".jpeg", ".jpg"));
            FileBrowser.AddQuickLink("Users", @"C:\Users", null);
            StartCoroutine(ShowAddSponsorDialogCoroutine(i - 1));
        }

        private System.Collections.IEnumerator ShowAddSponsorDialogCoroutine(int i)
        {
            // The dialog picks a single file; if it is cancelled, Success is false and nothing
            // changes. The copy always takes the slot's fixed file name, whatever the picked
            // file's extension.
            yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.Files, false, null, null, "Ajouter", "Ajouter");
            if (FileBrowser.Success)
            {
                FileBrowserHelpers.CopyFile(FileBrowser.Result[0], paths[i]);
                Debug.Log("Imported from " + FileBrowser.Result[0]);
                // Reloading every slot recounts the logos, which updates the buttons.
                LoadImagesFromDisk();
            }
        }

        private void LoadImagesFromDisk()
        {
            // The count restarts at zero and rises once per file found: files in slots 1 and 3
            // give 2, which shows both buttons.
            SponsorsNumber = 0;
            for (int i = 0; i < 4; i++)
            {
                // The texture loaded before is released before the slot is filled again.
                if (sponsorImages[i].texture != blankSponsor) Destroy(sponsorImages[i].texture);
                Texture2D tex = null;
                if (File.Exists(Path.Combine(Environment.CurrentDirectory, paths[i])))
                {
                    byte[] fileData = File.ReadAllBytes(paths[i]);
                    tex = new Texture2D(2, 2, TextureFormat.Alpha8, false);
                    tex.LoadImage(fileData);
                    sponsorImages[i].texture = tex;
                    // Same fixed height of 100 as in the in-game loader: a 300x150 logo gets a
                    // size of 200x100.
                    sponsorImages[i].GetComponent<RectTransform>().sizeDelta = new Vector2(tex.width * 100 / tex.height, 100);
                    SponsorsNumber++;
                }
                else
                    sponsorImages[i].texture = blankSponsor;
            }
        }

    }
}
