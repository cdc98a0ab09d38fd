using System;
using System.Linq;
using CSAFE_Fitness;
using HidSharp;
using TelreTo;

// Exemple de la bibliothèque CSAFE : dotnet run --project example/Csafe -- [BLOC_HEX ...] HEURES MINUTES SECONDES
if (args.Length < 3)
{
    Console.WriteLine("Usage : Csafe [BLOC_HEX ...] HEURES MINUTES SECONDES   (ex. : Csafe 10F0F1F2F3 1 2 3)");
    return 1;
}

// Chaque bloc de commande, donné en hexadécimal, entre dans la trame tant qu'elle ne dépasse pas sa longueur maximale.
var frame = new CSAFE_Frame();
foreach (string block in args.Take(args.Length - 3))
{
    byte[] bytes = Convert.FromHexString(block);
    Console.WriteLine(frame.AddCommandBlock(bytes) ? $"Bloc {block} ajouté" : $"Bloc {block} refusé : la trame dépasserait sa longueur maximale");
}
const byte reportId = 0x01;
Console.WriteLine("Trame brute :");
Console.Write(frame.ToString());
Console.WriteLine($"Trame formatée pour le rapport {reportId} :");
Console.Write(frame.DumpTXFrame(reportId));

// La durée d'entraînement passe par les données de configuration, sérialisées puis relues.
var utils = new DALLELIX_Utils();
var config = new CSAFE_ConfigurationData
{
    WorkoutHours = int.Parse(args[^3]),
    WorkoutMinutes = int.Parse(args[^2]),
    WorkoutSeconds = int.Parse(args[^1])
};
Console.WriteLine($"Durée : {config.WorkoutDuration} ({config.WorkoutTotalSeconds} s)");
byte[] serialized = utils.SerializedConfigData(config);
Console.WriteLine("Données de configuration sérialisées :");
Console.Write(utils.DumpHex(serialized));
CSAFE_ConfigurationData back = utils.DeSerializedConfigData(serialized);
Console.WriteLine($"Relues : {back.WorkoutDuration} ({back.WorkoutTotalSeconds} s), code d'erreur {back.ErrorCode:x}");

// Chaque appareil HID trouvé devient un CSAFE_Device de la session.
var session = new CSAFE_Session();
foreach (HidDevice device in DeviceList.Local.GetHidDevices())
{
    session.Devices[session.Devices.Count] = new CSAFE_Device(ref session, device);
    Console.WriteLine($"Appareil HID : {device}");
}
Console.WriteLine(session.Devices.Count == 0 ? "Aucun appareil HID trouvé" : $"{session.Devices.Count} appareil(s) HID dans la session");
return 0;
