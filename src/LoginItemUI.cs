/*
 * One editable row of the login list, holding login, password and year fields and a remove button
 * that LoginEdition shows or hides.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

public class LoginItemUI : MonoBehaviour
{
    [SerializeField] private TMP_InputField loginInput;
    [SerializeField] private TMP_InputField passwordInput;
    [SerializeField] private TMP_InputField yearInput;
    [SerializeField] private GameObject removeButton;

    public void Awake()
    {
        // New rows default to the current year; rows loaded from the file overwrite it in
        // SetLoginUIData.
        yearInput.text = DateTime.Now.Year.ToString();
    }
    
    public void SetLoginUIData(string login, string password, string year)
    {
        loginInput.text = login;
        passwordInput.text = password;
        yearInput.text = year;
    }

    public string GetLogin()
    {
        return loginInput.text;
    }
    
    public string GetPassword()
    {
        return passwordInput.text;
    }
    
    public string GetYear()
    {
        return yearInput.text;
    }

    public void DestroyLoginItem()
    {
        Destroy(gameObject);
        // The row is still counted by its parent at this point, which TryHideRemoveButtons
        // accounts for.
        LoginEdition.Instance.TryHideRemoveButtons();
    }
    
    public void HideRemoveButton()
    {
        removeButton.SetActive(false);
    }
    
    public void ShowRemoveButton()
    {
        removeButton.SetActive(true);
    }
}
