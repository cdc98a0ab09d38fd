using UnityEngine;
using static Build;

static partial class Scenes
{
    public static void Menu()
    {
    }
}
