/*
 * Gates the password list behind one admin password, stored as the first line of config/admin
 * under the working directory. OnEnable rereads the file each time the panel appears, Validate
 * compares the typed text exactly, and ChangeAdminPassword overwrites the file.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AdminPasswordNeed : MonoBehaviour
{
    private string adminPassword;
    [SerializeField] private GameObject incorrectText;
    [SerializeField] private TMP_InputField input;
    [SerializeField] private GameObject passwordListSection;

    [SerializeField] private TMP_InputField changePasswdInput;

    public void OnEnable()
    {
        StreamReader reader = File.OpenText($"{Path.Combine(Environment.CurrentDirectory, "config/admin")}");
        adminPassword = reader.ReadLine();
        Debug.Log("Admin Password loaded");
        reader.Close();
    }

    public void Validate()
    {
        if (input.text == adminPassword)
        {
            // Clearing the field keeps the accepted password from showing when the panel is
            // enabled again.
            input.text = "";
            this.gameObject.SetActive(false);
            passwordListSection.SetActive(true);
        }
        else
        {
            incorrectText.SetActive(true);
        }
    }

    public void ChangeAdminPassword()
    {
        StreamWriter writer = File.CreateText($"{Path.Combine(Environment.CurrentDirectory, "config/admin")}");
        writer.WriteLine(changePasswdInput.text);
        writer.Close();
    }
}
