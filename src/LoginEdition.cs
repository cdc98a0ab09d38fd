/*
 * Edits the login list stored in config/logs.csv, one row per account with login, password and
 * year separated by semicolons. Load rebuilds the rows from the file, AddNewLogin appends an empty
 * row, and Save writes back every LoginItemUI under this object, inactive ones included. It also
 * keeps remove buttons visible only while there is more than one row, working with
 * LoginItemUI.DestroyLoginItem through the static Instance.
 */
using System.Collections;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoginEdition : MonoBehaviour
{
    public static LoginEdition Instance;
    
    
    [SerializeField] private Transform linePrefab;
    [SerializeField] private Transform linesContainer;
    [SerializeField] private Scrollbar scrollbar;
    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        Load();
    }

    public void Load()
    {
        // Existing rows are cleared first so a reload does not duplicate them; Destroy takes
        // effect at the end of the frame.
        foreach (Transform child in linesContainer)
        {
            Destroy(child.gameObject);
        }
        
        StreamReader reader = File.OpenText($"{Path.Combine(System.Environment.CurrentDirectory, "config/logs.csv")}");
        while (reader.Peek() >= 0)
        {
            string[] data = reader.ReadLine().Split(';');
            Transform trans = Instantiate(linePrefab, linesContainer);
            trans.GetComponent<LoginItemUI>().SetLoginUIData(data[0], data[1], data[2]);
        }
        
        reader.Close();
        // The coroutine waits 0.1 s so the rebuilt layout is in place before the scrollbar value
        // is set.
        StartCoroutine(ScrollbarValue(1));
    }
    
    public void Save()
    {
        StreamWriter writer = File.CreateText($"{Path.Combine(System.Environment.CurrentDirectory, "config/logs.csv")}");

        foreach (LoginItemUI item in GetComponentsInChildren<LoginItemUI>(true))
        {
            string toSave = "";
            toSave += item.GetLogin() + ";";
            toSave += item.GetPassword() + ";";
            toSave += item.GetYear();
            
            writer.WriteLine(toSave);
        }
        
        writer.Close();
    }
    
    public void AddNewLogin()
    {
        Instantiate(linePrefab, linesContainer);
        StartCoroutine(ScrollbarValue(0));
        
        if (linesContainer.childCount > 1)
        {
            foreach (Transform child in linesContainer)
            {
                child.GetComponent<LoginItemUI>().ShowRemoveButton();
            }
        }
    }

    public void TryHideRemoveButtons()
    {
        Debug.Log("ici + " + linesContainer.childCount);
        // Called from a row's DestroyLoginItem before its Destroy completes, so the count still
        // includes that row: 2 children means only one will remain.
        if (linesContainer.childCount < 3)
        {
            foreach (Transform child in linesContainer)
            {
                child.GetComponent<LoginItemUI>().HideRemoveButton();
            }
        }
    }

    IEnumerator ScrollbarValue(int value)
    {
        yield return new WaitForSeconds(0.1f);
        scrollbar.value = value;
    }
    
}
