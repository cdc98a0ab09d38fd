/*
 * Shows one rower slot per connected ergometer and records that count in CourseParameters. Number
 * switches the children of the interactable and freeze containers to opposite states, shows the
 * launch button only when at least one erg is connected, and highlights the matching count button
 * on this object's SelectionLine. On start, a count already stored in CourseParameters is applied
 * again.
 */
using UnityEngine;

namespace DorriTraScripts
{
    public class RowersAmountHandler : MonoBehaviour
    {
        [SerializeField]
        private Transform interactable;
        [SerializeField]
        private Transform freeze;
        [SerializeField]
        private GameObject launchButton;

        [Header("Autoselect one rower")]
        [SerializeField]
        private SelectionLine selectionLine;
        [SerializeField]
        private RectTransform oneRowerOption;

        private int rowersConnected;
        public int RowersConnected => rowersConnected;
        private void Start()
        {
            if (CourseParameters.Instance.ErgsConnected > 0)
            {
                Number(CourseParameters.Instance.ErgsConnected);
            }
        }

        /// <summary>
        /// The loop always visits ten slots, so interactable needs at least eleven children (index
        /// 0 plus one per rower) and freeze at least ten. With n = 3, interactable children 1 to 3
        /// show and freeze children 0 to 2 hide, and the rest flip the other way.
        /// </summary>
        public void Number(int n)
        {
            rowersConnected = n;
            CourseParameters.Instance.ErgsConnected = n;
            interactable.GetChild(0).gameObject.SetActive(n > 0); //displaying 1 based on interactable structure
            // When the stored RowersAmount exceeds n, the row falls back to the one-rower option.
            if (CourseParameters.Instance.RowersAmount > n)
            {
                selectionLine.Select(oneRowerOption);
            }
            for (int i = 0; i < 10; i++)
            {
                if (i < n)
                {
                    interactable.GetChild(i + 1).gameObject.SetActive(true);
                    freeze.GetChild(i).gameObject.SetActive(false);

                }
                else
                {
                    interactable.GetChild(i + 1).gameObject.SetActive(false);
                    freeze.GetChild(i).gameObject.SetActive(true);

                }

            }
            launchButton.SetActive(n > 0);
            if (n > 0)
            {
                // The count button is found by name, e.g. "3Button" for n = 3.
                GetComponent<SelectionLine>().Select(GameObject.Find(n.ToString() + "Button").GetComponent<RectTransform>());
            }
        }

    }
}
