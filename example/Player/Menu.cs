using System.Linq;
using DorriTraScripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static partial class Scenes
{
    static readonly (string button, string label)[] Distances = { ("100Button", "100m"), ("300Button", "300m"), ("1000Button", "1000m"), ("1500Button", "1500m"), ("2000Button", "2000m"), ("2024Button", "2024m") };
    static readonly (string button, string label)[] Durations = { ("30sButton", "0'30\""), ("60sButton", "1'00\""), ("90sButton", "1'30\""), ("120sButton", "2'00\""), ("300sButton", "5'00\""), ("600sButton", "10'00\"") };

    public static void Menu()
    {
        GameObject prefabs = Prefabs();
        var parameters = Go("CourseParameters").AddComponent<CourseParameters>();
        GameObject websocketCom = Go("WebsocketCom");
        websocketCom.AddComponent<RaceFileGenerator>();
        var client = Add<WS_Client>(websocketCom, ("thisErrorMsg", Text(websocketCom, "ErrorText", "Erreur de connexion aux ergomètres", false).gameObject));
        var teams = Go("TeamsManager").AddComponent<TeamsManager>();
        JsonDataManagerObject();
        DebugInGameObject();

        // Race settings
        GameObject settings = Go("Settings");
        var type = Row(settings, "Type", "Relais", ("SoloButton", "Distance"), ("MontreButton", "Temps"), ("CourseButton", "Relais"));
        var distances = Row(settings, "Distances", "2000m", Distances);
        var durations = Row(settings, "Durations", "2'00\"", Durations);
        foreach (var (button, timed) in new[] { ("SoloButton", false), ("MontreButton", true), ("CourseButton", false) })
        {
            var onClick = type.transform.Find("Options/" + button).GetComponent<Button>().onClick;
            Persist(onClick, Call(durations.gameObject, "SetActive", timed));
            Persist(onClick, Call(distances.gameObject, "SetActive", !timed));
        }

        var send = settings.AddComponent<SendValueToCourseParameters>();
        GameObject custom = Go("CustomDistance", settings);
        Text(custom, "Label", "Distance personnalisée (m)");
        TMP_InputField customInput = Input(custom, "Input", ScriptableObject.CreateInstance<TMP_DigitValidator>());
        var minMax = Add<MinMaxInputField>(custom, ("thisInputField", customInput), ("min", 100), ("max", 6000));
        Persist(customInput.onEndEdit, Call(minMax, "CheckValue"));
        Persist(customInput.onEndEdit, Call(send, "SendCustomDistance"));
        Add<ToggleOptionOnModeChanged>(custom, ("showInTheseModes", new[] { CourseMode.Distance, CourseMode.Relais }));

        GameObject relay = Go("Relais", settings);
        Text(relay, "Label", "Distance des relais (m)");
        TMP_InputField relayInput = Input(relay, "Input", ScriptableObject.CreateInstance<TMP_DigitValidator>(), Call(send, "SendRelais"));
        Add<ToggleOptionOnModeChanged>(relay, ("showInTheseModes", new[] { CourseMode.Relais }));

        Toggle rameEn5e = Toggle(settings, "RameEn5e", "Rame en 5e", false);
        Persist(rameEn5e.onValueChanged, Call(send, "SendRameEn5eMode"));
        Add<RameEn5eToggle>(rameEn5e.gameObject, ("toggle", rameEn5e));

        GameObject qualityContainer = Go("SettingsContainer", settings);
        Row(qualityContainer, "Quality", "Elevés", ("HighButton", "Elevés"), ("LowButton", "Bas"));
        var settingsButton = Add<SettingsButton>(Go("SettingsButton", settings), ("settingsContainer", qualityContainer));
        Button(settingsButton.gameObject, "Button", "Paramètres", Call(settingsButton, "Toggle"));
        Add<ConservePreviousSettings>(settings, ("courseDistance", distances), ("courseDuration", durations), ("courseType", type), ("relais", relayInput), ("customDistance", customInput));

        // Ergometers
        GameObject schoolStep = Go("SchoolStep", null, false);
        GameObject participants = Go("Participants", null, false);
        Button next = Button(settings, "Next", "Suivant", Call(settings, "SetActive", false), Call(schoolStep, "SetActive", true));
        next.gameObject.SetActive(false);
        SelectionLine rowers = Row(settings, "RowerNumbers", "1", Enumerable.Range(1, 10).Select(n => (n + "Button", n.ToString())).ToArray());
        GameObject interactable = rowers.transform.Find("Options").gameObject;
        GameObject count = Text(interactable, "Count", "Nombre de rameurs", false).gameObject;
        count.transform.SetSiblingIndex(0);
        GameObject freeze = Go("Freeze", rowers.gameObject);
        for (int n = 1; n <= 10; n++)
        {
            interactable.transform.GetChild(n).gameObject.SetActive(false);
            Text(freeze, n + "Frozen", n.ToString());
        }
        var handler = Add<RowersAmountHandler>(rowers.gameObject, ("interactable", interactable.transform), ("freeze", freeze.transform), ("launchButton", next.gameObject),
            ("selectionLine", rowers), ("oneRowerOption", (RectTransform)interactable.transform.GetChild(1)));
        Toggle noRowers = Toggle(settings, "NoRowers", "Sans rameurs", false);
        Persist(noRowers.onValueChanged, Call(Add<NoRowersToggle>(noRowers.gameObject, ("rowersAmountHandler", handler)), "OnValueChanged"));

        Go("ErgRaceManager").AddComponent<ErgRaceManager>();
        GameObject notice = Go("NumberingNotice");
        notice.AddComponent<HideNumberingNotice>();
        GameObject waiting = Text(notice, "Waiting", "Connexion aux ergomètres en cours...").gameObject;
        GameObject popup = Go("Popup", notice, false);
        Text(popup, "Text", "Numérotez les ergomètres sur leurs écrans, puis validez.");
        Button(popup, "Done", "Terminé", Call(client, "SendGetNumber"), Call(notice, "SetActive", false), Call(popup, "SetActive", false), Call(waiting, "SetActive", true));
        var renumber = Add<Renumber>(Go("Renumber", settings), ("numberingNotice", notice));
        Button(renumber.gameObject, "Button", "Renuméroter", Call(renumber, "RenumberRowers"));

        // School step
        GameObject schoolButton = Go("SchoolButton", prefabs);
        schoolButton.AddComponent<Image>();
        var school = Add<SchoolButton>(schoolButton, ("schoolNameText", Text(schoolButton, "Name", "")), ("selectedColor", new Color(0.4f, 0.8f, 0.6f)));
        Persist(schoolButton.AddComponent<Button>().onClick, Call(school, "SelectSchool"));
        Text(schoolStep, "Title", "Choisissez le collège");
        GameObject schools = Go("Schools", schoolStep);
        schools.AddComponent<VerticalLayoutGroup>();
        Button schoolNext = Button(schoolStep, "Next", "Suivant", Call(schoolStep, "SetActive", false), Call(participants, "SetActive", true));
        var selector = Add<SchoolSelector>(schoolStep, ("schoolButton", school), ("contentTransform", schools.transform), ("numberOfSchoolsText", Text(schoolStep, "Count", "")),
            ("nextButton", schoolNext), ("DataManager", participants), ("loadingScreen", Text(schoolStep, "Loading", "Chargement...", false).gameObject));
        Input(schoolStep, "Search");
        Persist(schoolStep.transform.Find("Search").GetComponent<TMP_InputField>().onValueChanged, Call(selector, "FilterResults"));

        ParticipantsPanel(participants, prefabs, teams, settings);
        Sponsors();

        // Bottom bar
        GameObject bar = Go("Bar");
        Button(bar, "Upload", "Envoyer les résultats", Call(bar.AddComponent<UploadButton>(), "Upload"));
        var quiter = bar.AddComponent<Quiter>();
        Button(bar, "Quit", "Quitter", Call(quiter, "Quit"));
        Persist(bar.AddComponent<KeyboardInputs>().OnKeyDownEsc, Call(quiter, "HardQuit"));
        var logo = Go("Logo", bar).AddComponent<RawImage>();
        Add<LoadImageFromDisk>(logo.gameObject, ("localPath", "config/logo.png"), ("thisImage", logo));
        var dataFolder = Text(bar, "DataFolder", Application.persistentDataPath);
        Button(bar, "Copy", "Copier", Call(Add<Clipboard>(dataFolder.gameObject, ("text", dataFolder)), "CopyToClipboard"));
        GameObject help = Go("Help", bar, false);
        Text(help, "Text", "Choisissez la course, numérotez les ergomètres, puis inscrivez les rameurs.");
        var move = Add<MoveUIElement>(help, ("tr", help.transform));
        Button(help, "Left", "<", Call(move, "MoveX", -100f));
        Button(help, "Right", ">", Call(move, "MoveX", 100f));
        Add<ToggleWithHotkey>(bar, ("go", help), ("key", KeyCode.F));
    }

    /// <summary>A SelectionLine row: its option buttons under "Options", each sending its own transform to Select.</summary>
    static SelectionLine Row(GameObject parent, string name, string selected, params (string button, string label)[] options)
    {
        GameObject row = Go(name, parent);
        var line = row.AddComponent<SelectionLine>();
        GameObject container = Go("Options", row);
        var labels = new TextMeshProUGUI[options.Length];
        for (int i = 0; i < options.Length; i++)
        {
            Button button = Button(container, options[i].button, options[i].label);
            button.transform.localPosition = new Vector3(100 * i, 0, 0);
            Persist(button.onClick, Call(line, "Select", button.transform));
            labels[i] = button.GetComponentInChildren<TextMeshProUGUI>();
        }
        Set(line, "options", labels);
        Set(line, "selection", Go("Selection", row).transform);
        Set(line, "selected", selected);
        return line;
    }

    static void JsonDataManagerObject()
    {
        GameObject manager = Go("JsonDataManager");
        var json = manager.AddComponent<JsonDataManager>();
        GameObject sendScreen = Go("SendScreen", manager, false);
        GameObject loading = Text(sendScreen, "Loading", "Envoi des résultats...").gameObject;
        GameObject success = Go("Success", sendScreen, false);
        Text(success, "Text", "Résultats envoyés");
        Button(success, "OK", "OK", Call(json, "QuitSendScreen"));
        GameObject fail = Go("Fail", sendScreen, false);
        Text(fail, "Text", "Échec de l'envoi des résultats");
        Button(fail, "OK", "OK", Call(json, "QuitSendScreen"));
        Set(json, "sendScreen", sendScreen);
        Set(json, "loadingScreen", loading);
        Set(json, "succesScreen", success);
        Set(json, "failScreen", fail);
    }

    static void DebugInGameObject()
    {
        GameObject debug = Go("DebugInGame");
        GameObject lines = Go("Lines", debug);
        GameObject toggleMessage = Go("ToggleMessage", debug);
        Text(toggleMessage, "Text", "H : journal");
        var copied = Text(debug, "CopiedMessage", "Copié dans le presse-papiers");
        copied.color = Color.clear;
        Add<DebugInGame>(debug, ("linesContainer", lines.transform), ("toggleMessageContainer", toggleMessage.transform), ("copiedToClipBoardMessage", copied),
            ("lines", Enumerable.Range(0, 5).Select(i => Text(lines, "Line" + i, "")).ToArray()), ("persistentLine", Text(debug, "PersistentLine", "")));
    }

    static void ParticipantsPanel(GameObject participants, GameObject prefabs, TeamsManager teams, GameObject settings)
    {
        var data = participants.AddComponent<DataManager>();
        participants.AddComponent<ReloadScene>();

        // The line prefab: child 2 holds Remove, the team image, TeamNumber and the team picker.
        GameObject line = Go("ResultLine", prefabs);
        var result = line.AddComponent<InputResult>();
        GameObject identity = Go("Identity", line), school = Go("School", line), team = Go("Team", line);
        var digits = ScriptableObject.CreateInstance<TMP_DigitValidator>();
        TMP_InputField firstName = Input(identity, "FirstName", null, Call(result, "SetFirstName"), Call(result, "SetTeamInInspectorFromFirstName", 0));
        TMP_InputField lastName = Input(identity, "LastName", null, Call(result, "SetLastName"));
        TMP_Dropdown genre = Dropdown(identity, "Genre", "Genre", "Neutre", "Femme", "Homme");
        Persist(genre.onValueChanged, Call(result, "SetGenre"));
        TMP_InputField birthYear = Input(identity, "BirthYear", digits, Call(result, "SetBirthYear"));
        TMP_InputField schoolClass = Input(school, "Class", null, Call(result, "SetClass"));
        TMP_InputField distance = Input(school, "Distance", digits, Call(result, "SetDistance"));
        TMP_InputField time = Input(school, "Time", digits, Call(result, "SetTime"));
        Button(team, "Remove", "X");
        GameObject picker = Go("TeamPicker", team);
        for (int i = 0; i <= 10; i++) Button(picker, i.ToString(), i.ToString(), Call(result, "SetTeamInInspector", i));
        picker.AddComponent<SoloTeamSelection>();
        Selectable[] selectables = { firstName, lastName, genre, birthYear, schoolClass, distance, time };
        var next = Add<NextInputField>(line, ("selectables", selectables), ("inputKey", KeyCode.Tab), ("altInputKey", KeyCode.LeftShift));
        for (int i = 0; i < selectables.Length; i++)
            if (selectables[i] is TMP_InputField field) Persist(field.onSelect, Call(next, "SetCurrentSelected", i));
        Set(result, "firstName", firstName);
        Set(result, "lastName", lastName);
        Set(result, "genre", genre);
        Set(result, "birthYear", birthYear);
        Set(result, "schoolclass", schoolClass);
        Set(result, "distance", distance);
        Set(result, "time", time);
        Set(result, "team", Go("TeamImage", team).AddComponent<Image>());
        result.TeamNumber = Text(team, "TeamNumber", "");

        string[] headers = { "N°", "Prénom *", "Nom *", "Genre *", "Naissance *", "Collège", "Classe", "Club", "Distance", "Temps", "Équipe" };
        GameObject headerRow = Go("Headers", participants);
        for (int i = 0; i < headers.Length; i++) Button(headerRow, "Sort" + i, headers[i], Call(data, "SortLines", i));
        Text(headerRow, "Asterisks", "* obligatoire").gameObject.AddComponent<ToggleAsterisks>();
        GameObject lines = Go("Lines", participants);
        lines.AddComponent<VerticalLayoutGroup>().spacing = 60;
        GameObject filters = Go("Filters", participants);
        var filter = filters.AddComponent<FilterResults>();
        Set(filter, "linesContainer", lines.transform);
        foreach (string name in new[] { "School", "Class", "Club", "Distance", "Time" })
            Set(filter, name.ToLower() + "Filter", Input(filters, name, null, Call(filter, "Filter")));
        GameObject loading = Text(participants, "Loading", "Chargement...", false).gameObject;
        Add<ChildDelayedEnable>(loading, ("delay", 3f), ("child", Text(loading, "Long", "Le chargement prend plus de temps que prévu...", false).gameObject));

        GameObject saveLoad = Go("SaveLoadMenu", null, false);
        var menu = saveLoad.AddComponent<SaveLoadMenu>();
        GameObject item = Go("SaveLoadItem", prefabs);
        Text(item, "Name", "");
        menu.itemPrefab = item.AddComponent<SaveLoadItem>();
        Persist(item.AddComponent<Button>().onClick, Call(menu.itemPrefab, "Select"));
        menu.dataManager = data;
        menu.menuLabel = Text(saveLoad, "Title", "");
        menu.nameInput = Input(saveLoad, "Name");
        GameObject list = Go("List", saveLoad);
        list.AddComponent<VerticalLayoutGroup>();
        menu.listContent = (RectTransform)list.transform;
        menu.actionButtonLabel = Button(saveLoad, "Action", "", Call(menu, "Action")).GetComponentInChildren<TextMeshProUGUI>(true);
        menu.importExportButtonLabel = Button(saveLoad, "ImportExport", "", Call(menu, "ImportExport")).GetComponentInChildren<TextMeshProUGUI>(true);
        Button(saveLoad, "Delete", "Supprimer", Call(menu, "Delete"));
        Button(saveLoad, "Close", "Fermer", Call(menu, "Close"));

        GameObject buttons = Go("Buttons", participants);
        Button(buttons, "Add", "Ajouter", Call(data, "AddNewResult"));
        Button(buttons, "Save", "Sauvegarder", Call(menu, "Open", true));
        Button(buttons, "Load", "Charger", Call(menu, "Open", false));
        var export = buttons.AddComponent<QuickExport>();
        Button(buttons, "Export", "Exporter", Call(export, "Export"));
        Add<ToggleButtonsRameEn5e>(Button(buttons, "Export5e", "Exporter Rame en 5e", Call(export, "ExportRameEn5eme")).gameObject, ("activeWhenRameEn5e", true));
        Button(buttons, "Back", "Retour", Call(participants, "SetActive", false), Call(settings, "SetActive", true));
        GameObject lanes = Go("Lanes", null, false);
        GameObject nextButton = Button(buttons, "Next", "Suivant", Call(data, "HideDataManager"), Call(lanes, "SetActive", true)).gameObject;
        GameObject launch = Button(buttons, "Launch", "Lancer la course", Call(data, "Launch")).gameObject;
        GameObject cantLaunch = Text(buttons, "CantLaunch", "Le nombre d'équipes doit être égal au nombre de rameurs", false).gameObject;
        foreach (var (field, value) in new (string, object)[] { ("resultPrefab", line), ("lineContainer", lines.transform), ("scrollbar", Go("Scrollbar", participants).AddComponent<Scrollbar>()),
            ("teamsManager", teams), ("nextButton", nextButton), ("launchButton", launch), ("cantLaunchText", cantLaunch), ("childFilterResults", filter), ("loadingScreen", loading) })
            Set(data, field, value);
        LanesPanel(lanes, participants, prefabs, teams);
    }

    static void LanesPanel(GameObject lanes, GameObject participants, GameObject prefabs, TeamsManager teams)
    {
        // The team prefab: its sixth RawImage is the colour, its one button picks the team, its field names it.
        GameObject teamUI = Go("TeamUI", prefabs);
        teamUI.AddComponent<RawImage>();
        Go("Header", teamUI).AddComponent<RawImage>();
        Go("Body", teamUI).AddComponent<RawImage>();
        GameObject teamLines = Go("Lines", teamUI);
        teamLines.AddComponent<RawImage>();
        GameObject scroll = Go("Scroll", teamLines);
        scroll.AddComponent<RawImage>();
        Go("Panel", scroll).AddComponent<VerticalLayoutGroup>();
        Go("Color", teamUI).AddComponent<RawImage>();
        Button(teamUI, "Select", "Choisir");
        Input(teamUI, "Name");
        GameObject nameUI = Text(prefabs, "NameUI", "").gameObject;
        GameObject slotUI = Go("SlotUI", prefabs);
        slotUI.AddComponent<Button>();
        slotUI.AddComponent<RawImage>().color = new Color(0.75f, 0.75f, 0.75f);
        Text(slotUI, "Number", "");

        var ui = lanes.AddComponent<TeamsUI>();
        lanes.AddComponent<ReloadScene>();
        Text(lanes, "Title", "Attribuez un couloir à chaque équipe");
        GameObject teamsContainer = Go("Teams", lanes);
        teamsContainer.AddComponent<VerticalLayoutGroup>();
        GameObject slots = Go("Slots", lanes);
        Text(lanes, "Highlight", "^");
        GameObject launch = Button(lanes, "Launch", "Lancer la course", Call(ui, "Launch")).gameObject;
        launch.SetActive(false);
        Button(lanes, "Back", "Retour", Call(ui, "RemoveTeamSlots"), Call(lanes, "SetActive", false), Call(participants.GetComponent<DataManager>(), "ShowDataManager"));
        foreach (var (field, value) in new (string, object)[] { ("teamUI", teamUI), ("nameUI", nameUI), ("slotUI", slotUI), ("teamsContainer", teamsContainer.transform),
            ("slotsContainer", slots.transform), ("teams", teams), ("highlight", lanes.transform.Find("Highlight")), ("launchButton", launch) })
            Set(ui, field, value);
    }

    static void Sponsors()
    {
        GameObject sponsors = Go("Sponsors");
        var manager = sponsors.AddComponent<SponsorsManager>();
        var images = Enumerable.Range(1, 4).Select(n => Go("Sponsor" + n, sponsors).AddComponent<RawImage>()).ToArray();
        GameObject add = Go("Add", sponsors), remove = Go("Remove", sponsors);
        for (int n = 1; n <= 4; n++)
        {
            Button(add, "Add" + n, "Ajouter " + n, Call(manager, "AddSponsor", n));
            Button(remove, "Remove" + n, "Retirer " + n, Call(manager, "RemoveSponsor", n));
        }
        foreach (var (field, value) in new (string, object)[] { ("sponsorImages", images), ("blankSponsor", new Texture2D(2, 2)), ("addSponsorButton", add), ("removeSponsorButton", remove) })
            Set(manager, field, value);
    }
}
