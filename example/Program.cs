// The start: does BepInEx's part (it creates the plugin, whose Awake patches the game) and the game's part
// (a world made with the stand-in in stubs/, and the player's actions, typed one command a line).
using System;
using System.Linq;
using System.Reflection;
using AddPageHotbar;
using BepInEx;
using Oc;
using Oc.Item;
using Oc.Item.UI;
using UnityEngine;

// Reads the plugin's metadata attribute, adds the plugin component so it can patch the game, and
// opens a world named by the first argument, or "save" if there is none. Each console line then
// runs one player action, hotkey press, load, save or display. Numbers typed by the user are
// 1-based and are turned into 0-based indexes before use.
BepInPlugin plugin = typeof(AddPageHotbar.AddPageHotbar).GetCustomAttribute<BepInPlugin>();
new GameObject("BepInEx_Manager").AddComponent<AddPageHotbar.AddPageHotbar>();
Console.WriteLine($"BepInEx: loaded {plugin.Name} {plugin.Version}");
OcPlayer.NewWorld(args.Length > 0 ? args[0] : "save");

string line;
// The loop ends only when input runs out and ReadLine returns null.
while ((line = Console.ReadLine()) != null)
{
    // Runs of spaces give no empty words, so a blank line has zero words and is skipped.
    string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (word.Length == 0) continue;
    try
    {
        switch (word[0])
        {
            case "pick":
                int cell = OcPlayer.Pick(Enum.Parse<ItemType>(word[1]), word[2], word.Length > 3 ? int.Parse(word[3]) : 1);
                // A negative cell means nothing was placed; otherwise the 0-based index is printed
                // 1-based, so cell 0 shows as "cell 1".
                Console.WriteLine(cell < 0 ? $"no free {word[1]} cell" : $"{word[2]} in {word[1]} cell {cell + 1}");
                break;
            case "equip":
                int slot = OcPlayer.Equip(word[1]);
                Console.WriteLine(slot < 0 ? "no free equipment slot" : $"{word[1]} in equipment slot {slot + 1}");
                break;
            case "skill":
                OcPlayer.Learn(int.Parse(word[1]), word[2]);
                Console.WriteLine($"learnt {word[2]}");
                break;
            case "hotkey":
                bool found = OcPlayer.Hotkey(int.Parse(word[1]) - 1, word[2]);
                Console.WriteLine(found ? $"{word[2]} on slot {word[1]}" : $"no item or skill named {word[2]}");
                break;
            case "key":
                Console.WriteLine($"pressed {word[1]}");
                // The digit maps onto the number-row keys, so "key 3" gives Alpha1 + 2, which is
                // Alpha3.
                Input.Press(KeyCode.Alpha1 + int.Parse(word[1]) - 1);
                break;
            case "ctrl":
                Console.WriteLine($"pressed Ctrl+{word[1]}");
                Input.Press(KeyCode.LeftControl, KeyCode.Alpha1 + int.Parse(word[1]) - 1);
                Show();
                break;
            case "move":
                OcPlayer.Move(Enum.Parse<ItemType>(word[1]), int.Parse(word[2]) - 1, int.Parse(word[3]) - 1);
                Console.WriteLine($"moved {word[1]} cell {word[2]} onto cell {word[3]}");
                break;
            case "load":
                OcItemUI_InventoryMng.Inst.LoadSaveData();
                Show();
                break;
            case "save":
                OcPlCharacterManager.Inst.SaveCharacter();
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine($"unknown command: {word[0]}");
                break;
        }
    }
    catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
    {
        Console.WriteLine($"skipped: {line} ({e.Message})");
    }
}

// Prints the ten hotbar cells: "-" for an empty cell, a skill's bare name, or an item's name with
// its count.
static void Show()
{
    Console.WriteLine("hotbar: " + string.Join(" | ", Enumerable.Range(0, 10)
        .Select(i => OcItemUI_HotkeyMng.Inst.hotkeyList.GetCellHotkey(i).Shown)
        .Select(s => s.IsEmpty ? "-" : StItemCategory.IsSkill(s.ItemData) ? s.ItemData.Name : $"{s.ItemData.Name} x{s.count}")));
    // The page helper may not exist yet; then only the hotbar is printed.
    if (AddPageHotbarInputObjectHelper.instance == null) return;
    // A page square counts as "yellow" only if its colour is exactly half-transparent yellow; any
    // other colour prints "black".
    Console.WriteLine("pages:  " + string.Join(" ", AddPageHotbarInputObjectHelper.instance.hotBarPageInfoImageList
        .Select(square => square.color == new Color(1f, 1f, 0f, 0.5f) ? "yellow" : "black")));
}
