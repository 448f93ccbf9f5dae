/*
 * Holds a static callback that SaveCharacter runs, letting other code add work to character
 * saving.
 */
using HarmonyLib;
using Oc;
using Oc.Item.Data;
using Oc.Item.UI;
using System;

namespace AddPageHotbar
{
    [HarmonyPatch(typeof(OcPlCharacterManager))]
    public class Patch_OcPlCharacterManager
    {

        public static Action saveHooker;

        public static void SaveCharacter()
        {

            saveHooker?.Invoke();
        }
    }
}
