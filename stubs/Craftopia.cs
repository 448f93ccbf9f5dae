// Stand-in for the game Craftopia's own classes (the game cannot be had here): a small working inventory,
// equipment, hotbar, skills and save, with the members that src/ uses, written from its callers.
// OcPlayer at the end is the stand-in's own: the player's actions, for the example and the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Oc.Item;
using Oc.Item.Data;
using Oc.Item.UI;
using Oc.Skills;
using UnityEngine;
using UnityEngine.UI;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Inst { get; private set; }
    protected virtual void Awake() => Inst = this as T;
}

namespace Oc.Item.Data
{
    public class OcItemData
    {
        public int Id;
        public ItemType ItemType;
        public string Name;
    }
}

namespace Oc.Item
{
    public enum ItemType { Equip, Build, Consumption, Material, Skill }

    public static class StItemCategory
    {
        public static bool IsSkill(OcItemData data) => data.ItemType == ItemType.Skill;
    }

    public class OcItemDataMng : SingletonMonoBehaviour<OcItemDataMng>
    {
        public OcItemData EmptyData { get; } = new OcItemData { Name = "-" };
    }

    // One item instance: two stacks of the same kind of item hold two OcItems.
    public class OcItem
    {
        public OcItemData data;
    }

    public class OcItemStack
    {
        private OcItem _item;
        public int count;
        internal OcItemStack_Hotkey hotkey; // the hotbar slot that shows this stack

        public OcItem item => _item;
        public OcItemData ItemData => _item?.data ?? OcItemDataMng.Inst.EmptyData;
        public bool IsEmpty => count <= 0 || ItemData == OcItemDataMng.Inst.EmptyData;

        public void SetItem(OcItemData data, int count = 1)
        {
            _item = new OcItem { data = data };
            this.count = count;
        }

        // Moves takeCount from other into this stack: a stack that holds an item keeps its own OcItem.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoTake(int takeCount, OcItemStack other, bool anim)
        {
            if (IsEmpty) _item = other._item;
            count += takeCount;
            other.count -= takeCount;
        }

        public bool TryClearHotkey()
        {
            if (hotkey == null) return false;
            hotkey.assigned = null;
            hotkey = null;
            return true;
        }
    }

    // A hotbar slot's own stack: it shows an inventory or equipment stack, or holds a skill itself.
    public class OcItemStack_Hotkey : OcItemStack
    {
        internal OcItemStack assigned;

        public void DoAssignStack(OcItemStack stack)
        {
            assigned?.TryClearHotkey();
            stack.TryClearHotkey();
            SetItem(OcItemDataMng.Inst.EmptyData);
            assigned = stack;
            stack.hotkey = this;
        }

        public bool TryTakeAll(OcItemStack other)
        {
            assigned?.TryClearHotkey();
            SetItem(other.ItemData);
            return true;
        }
    }
}

namespace Oc.Skills
{
    public class OcSkill
    {
        public OcItemStack itemStack = new OcItemStack();
    }

    public class OcSkillManager : SingletonMonoBehaviour<OcSkillManager>
    {
        internal readonly Dictionary<int, OcSkill> learnt = new Dictionary<int, OcSkill>();
        public OcSkill GetSkill(int id) => learnt.GetValueOrDefault(id);
    }
}

namespace Oc.Item.UI
{
    public class OcItemUI_Cell
    {
        public OcItemStack stack;
    }

    public class OcItemUI_EquipSlot : OcItemUI_Cell { }

    public class OcItemUI_Cell_Hotkey : OcItemUI_Cell
    {
        public Image image;
        public OcItemStack_Hotkey stackAsHK => (OcItemStack_Hotkey)stack;
        public OcItemStack AssignedStack => stackAsHK.assigned;
        public OcItemStack Shown => AssignedStack ?? stack; // the stand-in's own: what the slot shows
    }

    public class OcItemStack_Inventory_Box : OcItemStack
    {
        public class StackInBox : OcItemStack { }
        private readonly List<StackInBox> list = new List<StackInBox> { new StackInBox() };
        internal StackInBox First => list[0];
    }

    public class OcItemUI_Cell_List
    {
        private readonly List<OcItemUI_Cell> list = new List<OcItemUI_Cell>();
        public int Size => list.Count;
        internal List<OcItemUI_Cell> Cells => list;
    }

    public class OcItemUI_Cell_List_Inventory : OcItemUI_Cell_List { }

    public class OcItemUI_Cell_List_Hotkey : OcItemUI_Cell_List
    {
        public OcItemUI_Cell_Hotkey GetCellHotkey(int index) => (OcItemUI_Cell_Hotkey)Cells[index];
    }

    public class OcItemUI_Equip_List
    {
        private readonly OcItemUI_EquipSlot[] list = Enumerable.Range(0, 4).Select(i => new OcItemUI_EquipSlot { stack = new OcItemStack() }).ToArray();
        internal OcItemUI_EquipSlot[] Slots => list;
    }

    public class OcItemUI_InventoryMng : SingletonMonoBehaviour<OcItemUI_InventoryMng>
    {
        private readonly OcItemUI_Cell_List_Inventory equipmentList = NewList(), buildingList = NewList(), consumptionList = NewList(), materialList = NewList();

        private static OcItemUI_Cell_List_Inventory NewList()
        {
            OcItemUI_Cell_List_Inventory list = new OcItemUI_Cell_List_Inventory();
            for (int i = 0; i < 5; i++) list.Cells.Add(new OcItemUI_Cell { stack = new OcItemStack_Inventory_Box() });
            return list;
        }

        internal OcItemUI_Cell_List_Inventory ListOf(ItemType type) => new[] { equipmentList, buildingList, consumptionList, materialList }[(int)type];

        // The game's last step in loading a world; this stand-in's world is made by the player's actions instead.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadSaveData() => Debug.Log("world loaded");
    }

    public class OcItemUI_EquipmentMng : SingletonMonoBehaviour<OcItemUI_EquipmentMng>
    {
        private readonly OcItemUI_Equip_List equipmentList = new OcItemUI_Equip_List();
        internal OcItemUI_EquipSlot[] Slots => equipmentList.Slots;
    }

    public class OcItemUI_HotkeyMng : SingletonMonoBehaviour<OcItemUI_HotkeyMng>
    {
        public OcItemUI_Cell_List_Hotkey hotkeyList = new OcItemUI_Cell_List_Hotkey();

        protected override void Awake()
        {
            base.Awake();
            GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 60f);
            for (int i = 0; i < 10; i++)
            {
                Image image = new GameObject("Hotkey_" + i).AddComponent<Image>();
                image.transform.SetParent(transform);
                image.GetComponent<RectTransform>().sizeDelta = new Vector2(60f, 60f);
                image.sprite = new Sprite();
                hotkeyList.Cells.Add(new OcItemUI_Cell_Hotkey { image = image, stack = new OcItemStack_Hotkey() });
            }
        }

        // Uses the slot's item or skill; a consumable is used up one at a time.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryUse(int keyID)
        {
            OcItemStack used = hotkeyList.GetCellHotkey(keyID).Shown;
            if (used.IsEmpty) return false;
            Debug.Log("used " + used.ItemData.Name);
            if (used.ItemData.ItemType == ItemType.Consumption) used.count--;
            return true;
        }

        private void Update()
        {
            for (int i = 0; i < hotkeyList.Size; i++)
            {
                if (Input.GetKeyDown(KeyCode.Alpha1 + i)) TryUse(i);
            }
        }
    }
}

namespace Oc
{
    // One JSON file a key, in the folder that the caller sets.
    public class OcSaveManager : SingletonMonoBehaviour<OcSaveManager>
    {
        public string folder = "save";

        private string PathOf(string key) => Path.Combine(folder, key + ".json");
        public bool KeyExists(string key) => File.Exists(PathOf(key));
        public T Load<T>(string key) => JsonConvert.DeserializeObject<T>(File.ReadAllText(PathOf(key)));

        public void Save<T>(string key, T data)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(PathOf(key), JsonConvert.SerializeObject(data));
        }
    }

    public class OcPlCharacterManager : SingletonMonoBehaviour<OcPlCharacterManager>
    {
        // The game's save of the character; this stand-in's character has nothing more to write.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveCharacter() => Debug.Log("character saved");
    }

    // The stand-in's own: the player's actions.
    public static class OcPlayer
    {
        public static void NewWorld(string saveFolder)
        {
            MonoBehaviour.DropAll();
            GameObject game = new GameObject("Game");
            game.AddComponent<OcItemDataMng>();
            game.AddComponent<OcSaveManager>().folder = saveFolder;
            game.AddComponent<OcSkillManager>();
            game.AddComponent<OcPlCharacterManager>();
            game.AddComponent<OcItemUI_InventoryMng>();
            game.AddComponent<OcItemUI_EquipmentMng>();
            GameObject hotbar = new GameObject("Hotbar");
            hotbar.transform.SetParent(new GameObject("Canvas").transform);
            hotbar.AddComponent<OcItemUI_HotkeyMng>();
        }

        // Each gives the cell's or slot's index that the item went into, or -1 where none is free.
        public static int Pick(ItemType type, string name, int count = 1) =>
            PutInFirstFree(OcItemUI_InventoryMng.Inst.ListOf(type).Cells.Select(Box), new OcItemData { ItemType = type, Name = name }, count);

        public static int Equip(string name) =>
            PutInFirstFree(OcItemUI_EquipmentMng.Inst.Slots.Select(slot => slot.stack), new OcItemData { ItemType = ItemType.Equip, Name = name }, 1);

        public static void Learn(int id, string name)
        {
            OcSkill skill = new OcSkill();
            skill.itemStack.SetItem(new OcItemData { Id = id, ItemType = ItemType.Skill, Name = name });
            OcSkillManager.Inst.learnt[id] = skill;
        }

        // The equipment slots' stacks, then the inventory's, then the skills'.
        public static IEnumerable<OcItemStack> Stacks() =>
            OcItemUI_EquipmentMng.Inst.Slots.Select(slot => slot.stack)
                .Concat(Enumerable.Range(0, 4).SelectMany(type => OcItemUI_InventoryMng.Inst.ListOf((ItemType)type).Cells.Select(Box)))
                .Concat(OcSkillManager.Inst.learnt.Values.Select(skill => skill.itemStack));

        // Puts the first item or skill of that name on the hotbar slot (0 to 9).
        public static bool Hotkey(int slot, string name)
        {
            OcItemStack_Hotkey hotkey = OcItemUI_HotkeyMng.Inst.hotkeyList.GetCellHotkey(slot).stackAsHK;
            OcItemStack stack = Stacks().FirstOrDefault(s => !s.IsEmpty && s.ItemData.Name == name);
            if (stack == null) return false;
            if (StItemCategory.IsSkill(stack.ItemData)) hotkey.TryTakeAll(stack);
            else hotkey.DoAssignStack(stack);
            return true;
        }

        // The game moves the stack in one cell onto the stack in another cell of the same list.
        public static void Move(ItemType type, int from, int to)
        {
            List<OcItemUI_Cell> cells = OcItemUI_InventoryMng.Inst.ListOf(type).Cells;
            OcItemStack source = Box(cells[from]);
            Box(cells[to]).DoTake(source.count, source, true);
        }

        private static OcItemStack Box(OcItemUI_Cell cell) => ((OcItemStack_Inventory_Box)cell.stack).First;

        private static int PutInFirstFree(IEnumerable<OcItemStack> stacks, OcItemData data, int count)
        {
            List<OcItemStack> list = stacks.ToList();
            int index = list.FindIndex(stack => stack.IsEmpty);
            if (index >= 0) list[index].SetItem(data, count);
            return index;
        }
    }
}
