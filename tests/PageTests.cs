using System;
using System.IO;
using System.Linq;
using AddPageHotbar;
using Oc;
using Oc.Item;
using Oc.Item.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Harmony's patches last for the whole process: BepInEx's part runs once, and the tests of this one class run one at a time.
public class PageTests : IDisposable
{
    /// <summary>
    /// Adds the plugin once per process; AddComponent runs its Awake at once.
    /// </summary>
    static PageTests() => new GameObject("BepInEx").AddComponent<AddPageHotbar.AddPageHotbar>();

    /// <summary>
    /// Square colors the tests expect: Black for a page not shown, Yellow for the page shown.
    /// </summary>
    private static readonly Color Black = new Color(0f, 0f, 0f, 0.5f), Yellow = new Color(1f, 1f, 0f, 0.5f);
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own GUID folder and no save
    /// carries over.
    /// </summary>
    private readonly string save = Path.Combine(Path.GetTempPath(), "AddPageHotbarTests", Guid.NewGuid().ToString());

    public void Dispose()
    {
        if (Directory.Exists(save)) Directory.Delete(save, true);
    }

    private static OcItemStack Slot(int slot) => OcItemUI_HotkeyMng.Inst.hotkeyList.GetCellHotkey(slot).Shown;
    /// <summary>
    /// Renders the ten slots as names or "-", e.g. "Potion - - - - - - - - -".
    /// </summary>
    private static string Slots() => string.Join(" ", Enumerable.Range(0, 10).Select(i => Slot(i).IsEmpty ? "-" : Slot(i).ItemData.Name));
    private static Image Square(int page) => AddPageHotbarInputObjectHelper.instance.hotBarPageInfoImageList[page];
    /// <summary>
    /// Page is 1-based: Ctrl(3) presses Alpha1 + 2, which is Alpha3, and its square is Square(2).
    /// </summary>
    private static void Ctrl(int page) => Input.Press(KeyCode.LeftControl, KeyCode.Alpha1 + page - 1);
    private static void Load() => OcItemUI_InventoryMng.Inst.LoadSaveData();
    private static void Save() => OcPlCharacterManager.Inst.SaveCharacter();

    private void NewWorld()
    {
        OcPlayer.NewWorld(save);
        // Potion goes to consumption cell 0, Wood (count 5) to material cell 0, and Fireball is
        // learnt with id 7.
        OcPlayer.Pick(ItemType.Consumption, "Potion", 1);
        OcPlayer.Pick(ItemType.Material, "Wood", 5);
        OcPlayer.Learn(7, "Fireball");
    }

    [Fact]
    public void WorldLoadShowsTheSquaresAndBringsBackEveryPage()
    {
        NewWorld();
        Load();
        OcPlayer.Hotkey(0, "Potion");
        Ctrl(3);
        OcPlayer.Hotkey(1, "Fireball");
        Save();

        NewWorld();
        Load();
        // Expects six squares in rows of three, each 20 by 20, with square 2 yellow because page 3
        // was shown at the save.
        Assert.Equal(6, AddPageHotbarInputObjectHelper.instance.hotBarPageInfoImageList.Count);
        Assert.Equal(3, AddPageHotbarInputObjectHelper.instance.GetComponent<GridLayoutGroup>().constraintCount);
        Assert.Equal(new Vector2(20f, 20f), Square(0).GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(new[] { Black, Black, Yellow, Black, Black, Black }, Enumerable.Range(0, 6).Select(page => Square(page).color));
        Assert.Equal("- Fireball - - - - - - - -", Slots());
        Ctrl(1);
        Assert.Equal("Potion - - - - - - - - -", Slots());
    }

    [Fact]
    public void PageSwitchKeepsTheHotbarAndFillsItWithTheChosenPage()
    {
        NewWorld();
        Load();
        OcPlayer.Hotkey(0, "Potion");
        OcPlayer.Hotkey(1, "Fireball");
        Ctrl(2);
        Assert.Equal("- - - - - - - - - -", Slots());
        Assert.Equal((Black, Yellow), (Square(0).color, Square(1).color));
        OcPlayer.Hotkey(0, "Wood");
        Ctrl(1);
        Assert.Equal("Potion Fireball - - - - - - - -", Slots());
        Assert.Equal((Yellow, Black), (Square(0).color, Square(1).color));
        Ctrl(2);
        Assert.Equal("Wood - - - - - - - - -", Slots());
    }

    [Fact]
    public void CtrlWithANumberSwitchesThePageWithoutUsingTheSlot()
    {
        NewWorld();
        OcPlayer.Pick(ItemType.Consumption, "Bread", 3);
        Load();
        OcPlayer.Hotkey(1, "Bread");
        OcItemStack bread = Slot(1);
        // Alpha2 alone uses slot index 1, so TryUse takes the consumable Bread from 3 to 2; Ctrl+2
        // must switch the page without using the slot again.
        Input.Press(KeyCode.Alpha2);
        Assert.Equal(2, bread.count);
        Ctrl(2);
        Assert.Equal(2, bread.count);
        Assert.Equal(Yellow, Square(1).color);
    }

    [Fact]
    public void SaveKeepsEachItemByItsPlaceAndEachSkillById()
    {
        NewWorld();
        OcPlayer.Pick(ItemType.Consumption, "Bread", 3);
        Load();
        OcPlayer.Hotkey(0, "Bread");
        OcPlayer.Hotkey(1, "Fireball");
        Ctrl(2);
        Save();

        var data = OcSaveManager.Inst.Load<AddPageHotbarInputObjectHelper.Mod_AddPageHotbarItemStackListSaveData>("Mod_AddPageHotbar_Data");
        // nowPage is 0-based, so Ctrl(2) saves as 1.
        Assert.Equal(1, data.nowPage);
        var bread = data.itemStackList[0, 0];
        // Bread follows Potion, so it lands in consumption cell 1; 2 is ItemType.Consumption and 0
        // is the box's first stack.
        Assert.Equal((2, 1, 0), (bread.currentInventoryType, bread.currentInventoryCellIndex, bread.currentInventoryCellStackIndex));
        var fireball = data.itemStackList[0, 1];
        Assert.Equal((5, 7), (fireball.currentInventoryType, fireball.skillID));
        // Page 2 was left empty, so its slot 0 entry holds -1.
        Assert.Equal(-1, data.itemStackList[1, 0].currentInventoryType);
    }

    [Fact]
    public void PageEntriesFollowAStackMovedOntoAnother()
    {
        NewWorld();
        OcPlayer.Pick(ItemType.Consumption, "Potion", 2);
        Load();
        Ctrl(2);
        OcPlayer.Hotkey(0, "Potion");
        Ctrl(1);
        // DoTake into the non-empty cell 1 keeps cell 1's OcItem, so 1 + 2 gives 3 and the page
        // entry must follow it.
        OcPlayer.Move(ItemType.Consumption, 0, 1);
        Ctrl(2);
        Assert.Equal(3, Slot(0).count);
    }

    [Fact]
    public void AnItemUsedUpBeforeTheSaveComesBackEmptyAndTheRestOfItsPageComesBack()
    {
        NewWorld();
        Load();
        OcPlayer.Hotkey(0, "Potion");
        OcPlayer.Hotkey(1, "Wood");
        Ctrl(2);
        OcPlayer.Hotkey(0, "Potion");
        // Uses the only Potion, so its count drops from 1 to 0 before the save.
        Input.Press(KeyCode.Alpha1);
        Save();

        NewWorld();
        Load();
        Ctrl(1);
        Assert.Equal("- Wood - - - - - - - -", Slots());
    }

    [Fact]
    public void AnEquippedItemOnAPageComesBackAfterSaveAndLoad()
    {
        NewWorld();
        OcPlayer.Equip("Sword");
        Load();
        Ctrl(2);
        OcPlayer.Hotkey(0, "Sword");
        Ctrl(1);
        Save();

        NewWorld();
        // The Sword must be equipped again before Load for the page entry to find it.
        OcPlayer.Equip("Sword");
        Load();
        Ctrl(2);
        Assert.Equal("Sword - - - - - - - - -", Slots());
    }
}
