using System.Linq;
using DorriTraScripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static partial class Scenes
{
    static readonly string[] Colours = { "Rouge", "Bleu", "Jaune", "Vert", "Violet", "Cyan", "Orange", "Rose", "Noir", "Blanc" };

    public static void GameScene()
    {
        GameObject prefabs = Prefabs();
        Material[] plastics = Colours.Select(c => new Material { name = "Plastique " + c }).ToArray();
        Material[] triangles = Colours.Select(c => new Material { name = "Triangle " + c }).ToArray();

        var camera = Go("Main Camera").AddComponent<Camera>();
        camera.gameObject.tag = "MainCamera";
        camera.transform.position = new Vector3(45, 30, -40);
        camera.transform.rotation = Quaternion.Euler(30, 0, 0);

        var boats = new BoatCore[10];
        var infos = new BoatTeamInfo[10];
        var labels = new TextMeshPro[10];
        var animators = new Animator[10];
        var glow = new GameObject[10];
        var water = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            GameObject boat = Go("Boat" + (i + 1));
            boat.transform.position = new Vector3(10 * i, 0, 0);
            boats[i] = Add<BoatCore>(boat, ("rowerMachineID", i));
            var hull = Go("Hull", boat).AddComponent<MeshRenderer>();
            hull.materials = new Material[2];
            var nameRank = Go("NameRank", boat).AddComponent<TextMeshPro>();
            var displayNameRank = Add<DisplayNameRank>(nameRank.gameObject, ("thisTmp", nameRank));
            labels[i] = Go("Distance", boat).AddComponent<TextMeshPro>();
            Add<DebugBoatMove>(boat, ("key", KeyCode.Alpha0 + (i + 1) % 10), ("speed", 20f));
            glow[i] = Go("Glow", boat, false);
            water[i] = Go("WaterFx", boat, false);

            GameObject rower = Go("Rower", boat);
            animators[i] = rower.AddComponent<Animator>();
            var rowerCore = rower.AddComponent<RowerCore>();
            var body = Go("Body", rower).AddComponent<SkinnedMeshRenderer>();
            foreach (string side in new[] { "L", "R" })
            {
                GameObject oar = Go("Oar_" + side, rower);
                Go("OarRot." + side, oar);
                Go("HandleTarget." + side, oar).transform.localPosition = new Vector3(side == "L" ? -1 : 1, 0.5f, 0.3f);
                if (side == "L") oar.AddComponent<OarControl_L>(); else oar.AddComponent<OarControl_R>();
            }
            Add<RubberSeat>(Go("Seat", rower), ("anchor", rower.transform));
            Add<HandlesMove>(Go("Handles", rower), ("maxRange", 0.5f), ("rowerCore", rowerCore), ("boatCore", boats[i]));

            GameObject offScreen = Go("OffScreen", boat);
            GameObject marker = Go("Marker", offScreen);
            var offDistance = Go("Distance", marker).AddComponent<TextMeshPro>();
            var offName = Go("NameRank", marker).AddComponent<TextMeshPro>();
            GameObject relayOffscreen = Go("Relais", marker);
            Add<OffScreenBoat>(offScreen, ("thisBoat", boat.transform), ("boatRenderer", hull), ("mainCamera", camera), ("distanceText", offDistance),
                ("nameRankText", offName), ("nameRankReference", nameRank));

            GameObject relay = Go("Relais", boat);
            Add<Relais>(boat, ("thisRelais", relay), ("thisRelaisOffscreen", relayOffscreen), ("relaisLaser", Go("Laser", relay).AddComponent<MeshRenderer>()));
            infos[i] = Add<BoatTeamInfo>(boat, ("plastics", plastics), ("trianglesMaterials", triangles), ("renderers", new[] { Go("Parts", boat).AddComponent<MeshRenderer>() }),
                ("boatMeshRenderer", hull), ("skrenderers", new[] { body }), ("triangleUI", Go("Triangle", boat).AddComponent<MeshRenderer>()), ("boatCore", boats[i]));
            infos[i].boatNameRank = displayNameRank;
        }
        GameObject managers = Go("BoatsManager");
        var boatsManager = Add<BoatsManager>(managers, ("boats", boats), ("boatTeamInfos", infos));
        Add<BoatEffects>(managers, ("glowFx", glow), ("waterFx", water));
        var rowingAnims = Add<RowingAnims>(managers, ("rowers", animators));

        Scenery(prefabs, camera);

        // Race interface
        GameObject ui = Go("RaceUI");
        var chrono = Text(ui, "Chrono", "");
        GameObject countdown = Go("Countdown", ui);
        var countdownStart = Add<CountdownStart>(countdown, ("text", Text(countdown, "Text", "")), ("subtext", Text(countdown, "Subtext", "", false)));

        GameObject endScreen = Go("EndScreen", null, false);
        var background = endScreen.AddComponent<RawImage>();
        var distanceText = Text(endScreen, "Distance", "");
        GameObject ranking = Go("Ranking", endScreen);
        ranking.AddComponent<VerticalLayoutGroup>();
        var rows = Enumerable.Range(1, 10).Select(n =>
        {
            GameObject row = Go("Result" + n, ranking);
            return Add<DisplayResult>(row, ("resultUI", Text(row, "Result", "")), ("colorIcon", Go("Color", row).AddComponent<RawImage>()), ("teamName", Text(row, "Team", "")));
        }).ToArray();
        GameObject buttons = Go("Buttons", endScreen, false);
        Add<ChildDelayedEnable>(endScreen, ("child", buttons), ("delay", 1f));
        var export = buttons.AddComponent<QuickExport>();
        Button(buttons, "Export", "Exporter", Call(export, "Export"));
        Button(buttons, "Export5e", "Exporter Rame en 5e", Call(export, "ExportRameEn5eme"));
        Button(buttons, "Menu", "Menu", Call(buttons.AddComponent<ReloadScene>(), "ReloadMenu"));
        Button(buttons, "Quit", "Quitter", Call(buttons.AddComponent<Quiter>(), "Quit"));
        Button(buttons, "Copy", "Copier", Call(Add<Clipboard>(buttons, ("text", distanceText)), "CopyToClipboard"));

        GameObject finished = Go("Finished", ui, false);
        Add<Finished>(finished, ("endScreen", endScreen), ("text", Text(finished, "Text", "Terminé !")), ("timeBeforeEndScreen", 3f));
        var backgroundImage = new Texture2D(1920, 1080);

        GameObject raceContainer = Go("RaceContainer", null, false), chronoContainer = Go("ChronoContainer", null, false);
        var race = Add<RaceMode>(Go("Race", raceContainer), ("textChrono", chrono), ("textDistanceBoats", labels), ("distanceEndScreen", distanceText),
            ("ranking", rows), ("endScreen", background), ("backgroundImage", backgroundImage));
        var chronoMode = Add<ChronoMode>(Go("Chrono", chronoContainer), ("textChrono", chrono), ("textDistanceBoats", labels), ("ranking", rows),
            ("endScreen", background), ("backgroundImage", backgroundImage));
        Add<ModeSelection>(Go("ModeSelection"), ("chronoMode", chronoContainer), ("raceMode", raceContainer));

        GameObject finishLine = Go("FinishLine");
        finishLine.AddComponent<FinishLineAnim>();
        for (int i = 0; i < 2; i++) Go("Confetti" + i, finishLine).AddComponent<ParticleSystem>();
        Persist(race.FirstFinished, Call(finishLine.GetComponent<FinishLineAnim>(), "Play"));
        Persist(race.RaceFinished, Call(finished, "SetActive", true));
        Persist(chronoMode.ChronoFinished, Call(finished, "SetActive", true));
        foreach (object[] call in new[] { Call(race.gameObject, "SetActive", true), Call(race, "StartChrono"), Call(chronoMode, "StartChrono"),
            Call(boatsManager, "ToggleRunningAll", true), Call(rowingAnims, "Resume") })
            Persist(countdownStart.OnRaceStart, call);

        Button finish = Button(ui, "FinishButton", "Terminer la course", Call(race, "Finish", true), Call(chronoMode, "Finish"));
        Add<ToggleWithHotkey>(ui, ("go", finish.gameObject), ("key", KeyCode.F));
        DebugInGameObject();
        Add<SportyProfiler>(Go("SportyProfiler"), ("shouldLog", true), ("logDelayInSeconds", 5f));
    }

    static void Scenery(GameObject prefabs, Camera camera)
    {
        GameObject flags = Go("Flags");
        var goal = Go("GoalFlag", flags).transform;
        foreach (int distance in new[] { 100, 300, 1000, 1500, 2000 })
        {
            Go("Flag" + distance, flags).transform.position = new Vector3(-5, 0, 2 * distance);
            Go("DistanceFlag" + distance, flags).transform.position = new Vector3(-8, 0, 2 * distance);
        }
        Add<FlagsManager>(flags, ("goalFlag", goal));

        GameObject buoys = Go("Waterline");
        buoys.transform.position = new Vector3(-5, 0, 0);
        Add<Waterline>(buoys, ("buoyRed", Go("BuoyRed", prefabs)), ("buoyYellow", Go("BuoyYellow", prefabs)), ("buoyWhite", Go("BuoyWhite", prefabs)));

        GameObject waterPlane = Go("Water");
        Add<SimpleWater>(waterPlane, ("xSize", 10), ("ySize", 100));
        Add<WaterSettings>(waterPlane, ("lowQuality", new Material { name = "Eau simple" }), ("highQuality", new Material { name = "Eau" }), ("thisMeshRenderer", waterPlane.GetComponent<MeshRenderer>()));

        GameObject terrainMid = Go("TerrainMid"), terrainLarge = Go("TerrainLarge");
        var terrain = terrainMid.AddComponent<Terrain>();
        terrain.terrainData = new TerrainData();
        Add<PathCreator>(terrainMid, ("terrain", terrain));
        terrainLarge.AddComponent<Terrain>().terrainData = new TerrainData();
        Add<CameraManager>(camera.gameObject, ("boats", Enumerable.Range(1, 10).Select(n => GameObject.Find("Boat" + n).transform).ToArray()),
            ("terrainMid", terrainMid), ("terrainLarge", terrainLarge));
        Add<TerrainGenerator>(Go("TerrainGenerator"), ("terrainPrefabs", new[] { Go("Hills", prefabs), Go("Trees", prefabs) }), ("player", camera.transform), ("numTerrainOnScreen", 5));

        Go("Kayak").AddComponent<Kayak>().transform.position = new Vector3(-20, 0, 0);
        GameObject spectators = Go("Spectators");
        for (int i = 0; i < 100; i++) Go("Model" + i, spectators, false);
        spectators.AddComponent<SelectRandomModel>();
        GameObject placement = Go("Commentator");
        placement.AddComponent<PlacementX>().waypoints = new System.Collections.Generic.List<Vector3> { new Vector3(-30, 0, 0), new Vector3(-30, 0, 200), new Vector3(-30, 0, 400) };

        GameObject sponsors = Go("Sponsors");
        Add<SponsorsInGameScene>(sponsors, ("sponsorImages", Enumerable.Range(1, 4).Select(n => Go("Sponsor" + n, sponsors).AddComponent<RawImage>()).ToArray()),
            ("blankSponsor", new Texture2D(2, 2)));
    }
}
