/*
 * Checks a typed login and password against the accounts in config/logs.csv, which Start reads
 * once into a list. The attempt is built with the current year and compared on all three fields,
 * so only an account whose year column equals the current year matches. On a match the club is set
 * from the login and the Menu scene is loaded; otherwise the error text is shown.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoginManager : MonoBehaviour
{
    [SerializeField] private TMP_InputField login;
    [SerializeField] private TMP_InputField password;

    [SerializeField] private GameObject wrongText;

    [SerializeField] private ReloadScene thisReloadScene;

    /// <summary>
    /// Equality compares all three strings, and GetHashCode combines the same fields so the two
    /// agree.
    /// </summary>
    public struct LoginStruct
    {
        public string Login;
        public string Password;
        public string Date;
        
        
        public LoginStruct(string login, string password, string date)
        {
            Login = login;
            Password = password;
            Date = date;
        }
        
        public bool Equals(LoginStruct other)
        {
            return Login == other.Login
                   && Password == other.Password
                   && Date == other.Date;
        }

        public override bool Equals(object obj)
        {
            if (obj is LoginStruct loginStruct)
            {
                return Equals(loginStruct);
            }
            
            return false;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = (Login != null ? Login.GetHashCode() : 0);
                // Multiplying by 397 before each XOR makes the hash depend on the order of the
                // fields, not just their values.
                hashCode = (hashCode * 397) ^ (Password != null ? Password.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Date != null ? Date.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
    
    private List<LoginStruct> logins = new List<LoginStruct>();

    void Start()
    {
        Debug.Log(System.Environment.CurrentDirectory);
        Load($"{Path.Combine(System.Environment.CurrentDirectory, "config/logs.csv")}");
    }

    public void OnConnect()
    {
        LoginStruct login = new LoginStruct(this.login.text, password.text, System.DateTime.Now.Year.ToString());

        foreach (LoginStruct l in logins)
        {
            if (l.Equals(login))
            {
                ClubManager.Instance.SetClub(l.Login);
                thisReloadScene.Reload("Menu");
                return;
            }
        }

        wrongText.SetActive(true);
    }

    private void Load(string path)
    {
        StreamReader reader = File.OpenText($"{path}");

        while (reader.Peek() >= 0)
        {
            // Each line must have at least three semicolon-separated fields.
            string[] data = reader.ReadLine().Split(';');
            logins.Add(new LoginStruct(data[0], data[1], data[2]));
        }
        
        reader.Close();
    }
}
