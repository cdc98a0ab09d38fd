/*
 * Builds the Login and Samples scenes in code with the Build helpers. Each script's serialized
 * fields are wired by their field names given as strings, which must match the scripts. Each
 * button gets persistent calls on objects created earlier in the method. Secondary panels are
 * opened and closed by buttons that call SetActive on them, and a login line is built once under
 * the prefabs root for LoginEdition to use as its template.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The scenes, built in code with the objects, fields and persistent calls the scripts need.
/// </summary>
static partial class Scenes
{
    public static void Login()
    {
        Add<ClubManager>(Go("ClubManager"));
        // Template objects go under this root; the LoginLine built below is handed to LoginEdition
        // as linePrefab.
        GameObject prefabs = Prefabs();

        GameObject loginPanel = Go("LoginPanel");
        Text(loginPanel, "Title", "Connexion du club");
        TMP_InputField login = Input(loginPanel, "Login");
        TMP_InputField password = Input(loginPanel, "Password");
        // LoginManager receives the message's GameObject itself as wrongText, not the text
        // component.
        GameObject wrong = Text(loginPanel, "WrongLogin", "Identifiant ou mot de passe incorrect", false).gameObject;
        var reload = loginPanel.AddComponent<ReloadScene>();
        var loginManager = Add<LoginManager>(loginPanel, ("login", login), ("password", password), ("wrongText", wrong), ("thisReloadScene", reload));
        Button(loginPanel, "Connect", "Se connecter", Call(loginManager, "OnConnect"));

        // Both panels are created here, ahead of their contents: the Admin button needs adminPanel
        // as its call target, and AdminPasswordNeed receives loginsPanel as passwordListSection.
        GameObject adminPanel = Go("AdminPanel", null, false);
        GameObject loginsPanel = Go("LoginsPanel", null, false);
        // The admin panel is opened by a persistent call to SetActive(true) on it, with no script
        // in between.
        Button(loginPanel, "Admin", "Administration", Call(adminPanel, "SetActive", true));

        Text(adminPanel, "Title", "Mot de passe administrateur");
        TMP_InputField adminInput = Input(adminPanel, "Password");
        GameObject incorrect = Text(adminPanel, "Incorrect", "Mot de passe incorrect", false).gameObject;
        TMP_InputField newPassword = Input(loginsPanel, "NewPassword");
        var admin = Add<AdminPasswordNeed>(adminPanel, ("incorrectText", incorrect), ("input", adminInput), ("passwordListSection", loginsPanel), ("changePasswdInput", newPassword));
        Button(adminPanel, "Validate", "Valider", Call(admin, "Validate"));
        Button(adminPanel, "Close", "Fermer", Call(adminPanel, "SetActive", false));

        GameObject line = Go("LoginLine", prefabs);
        var item = line.AddComponent<LoginItemUI>();
        Set(item, "loginInput", Input(line, "Login"));
        Set(item, "passwordInput", Input(line, "Password"));
        // Only the year field gets a digit validator, the same kind the Samples scene's Digits
        // field uses.
        Set(item, "yearInput", Input(line, "Year", ScriptableObject.CreateInstance<TMP_DigitValidator>()));
        Set(item, "removeButton", Button(line, "Remove", "Supprimer", Call(item, "DestroyLoginItem")).gameObject);

        Text(loginsPanel, "Title", "Identifiants des clubs");
        GameObject lines = Go("Lines", loginsPanel);
        lines.AddComponent<VerticalLayoutGroup>();
        var scrollbar = Go("Scrollbar", loginsPanel).AddComponent<Scrollbar>();
        var edition = Add<LoginEdition>(loginsPanel, ("linePrefab", line.transform), ("linesContainer", lines.transform), ("scrollbar", scrollbar));
        Button(loginsPanel, "Add", "Ajouter", Call(edition, "AddNewLogin"));
        // This button has two calls, run in order: LoginEdition.Save first, then Reload with the
        // scene name "Login".
        Button(loginsPanel, "Save", "Enregistrer", Call(edition, "Save"), Call(reload, "Reload", "Login"));
        Button(loginsPanel, "ChangePassword", "Changer le mot de passe administrateur", Call(admin, "ChangeAdminPassword"));
        Button(loginsPanel, "Close", "Fermer", Call(loginsPanel, "SetActive", false));
    }

    /// <summary>The package samples that ship with the scripts.</summary>
    public static void Samples()
    {
        GameObject sample = Go("DropdownSample");
        TextMeshProUGUI text = Text(sample, "Text", "");
        TMP_Dropdown without = Dropdown(sample, "DropdownWithoutPlaceholder", "Option A", "Option B", "Option C");
        TMP_Dropdown with = Dropdown(sample, "DropdownWithPlaceholder", "Option A", "Option B", "Option C");
        Set(with, "placeholder", Text(with.gameObject, "Placeholder", "Choisir..."));
        // An m_Value of -1 starts this dropdown with no option selected, so its placeholder shows.
        // This index -1 is why Player.Screen range-checks the dropdown value.
        Set(with, "m_Value", -1);
        var dropdownSample = Add<DropdownSample>(sample, ("text", text), ("dropdownWithoutPlaceholder", without), ("dropdownWithPlaceholder", with));
        Button(sample, "Button", "Valider", Call(dropdownSample, "OnButtonClick"));

        Add<FileExplorerTest>(Go("FileExplorerTest"));

        GameObject fields = Go("InputFields");
        Input(fields, "PhoneNumber", ScriptableObject.CreateInstance<TMP_PhoneNumberValidator>());
        Input(fields, "Digits", ScriptableObject.CreateInstance<TMP_DigitValidator>());
    }
}
