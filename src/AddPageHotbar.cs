/*
 * Adds six switchable pages to the game's hotbar. Awake hooks character saving, item taking,
 * inventory loading and hotkey use through Harmony, and a MonoBehaviour helper keeps a
 * page-by-slot grid of what each hotkey slot held. On Ctrl+1 to Ctrl+6 the helper copies the live
 * hotbar into the current page row, clears the hotbar, and refills it from the chosen page by
 * finding each remembered item in the inventory lists, the equipment slots or the skill manager.
 * For saving, each grid entry becomes list and index numbers, and on load those numbers are turned
 * back into items. InitData must run before any of this, since every lookup reads the inventory
 * lists it caches in dataList.
 */
using BepInEx;
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace AddPageHotbar
{
    /// <summary>
    /// Registered with BepInEx under pGuid, and loaded only in the Craftopia.exe process.
    /// </summary>
    [BepInPlugin(pGuid, pName, pVersion)]
    [BepInProcess("Craftopia.exe")]
    public class AddPageHotbar : BaseUnityPlugin
    {
        public const string pGuid = "AddPageHotbar.mod.craftopia.modauthor";
        public const string pName = "AddPageHotbar";
        public const string pVersion = "1.0.1";

        /// <summary>
        /// Key the game's save manager stores the page grid under; LoadStart does nothing unless
        /// this key exists.
        /// </summary>
        public const string saveDataKey = "Mod_AddPageHotbar_Data";
        public const string saveDataKey_nowVersion = "1.0.1";
        /// <summary>
        /// First dimension of the page grid; Update offers keys for pages 0 to 5, which matches
        /// these six rows.
        /// </summary>
        public const int PAGE_MAX = 6;
        /// <summary>
        /// Second dimension of the page grid; hotkey indices taken from hotkeyList.Size are used as
        /// this column index, so the game's hotbar must have at most 10 slots.
        /// </summary>
        public const int PAGE_SLOT_MAX = 10;
        
        /// <summary>
        /// Every hook is registered under the same Harmony id, pGuid. Three of them are postfixes
        /// that run after the game's method.
        /// </summary>
        public void Awake()
        {
            var harmony = new Harmony(pGuid);

            var target = AccessTools.Method(typeof(Oc.OcPlCharacterManager), nameof(Oc.OcPlCharacterManager.SaveCharacter));
            var patch = AccessTools.Method(typeof(Patch_OcPlCharacterManager), nameof(Patch_OcPlCharacterManager.SaveCharacter));
            harmony.Patch(target, postfix: new HarmonyMethod(patch));

            target = AccessTools.Method(typeof(Oc.Item.OcItemStack), nameof(Oc.Item.OcItemStack.DoTake));
            patch = AccessTools.Method(typeof(PatchOcItemStack), nameof(PatchOcItemStack.DoTake));
            harmony.Patch(target, postfix: new HarmonyMethod(patch));

            target = AccessTools.Method(typeof(Oc.Item.UI.OcItemUI_InventoryMng), nameof(Oc.Item.UI.OcItemUI_InventoryMng.LoadSaveData));
            patch = AccessTools.Method(typeof(PatchOcItemUI_InventoryMng), nameof(PatchOcItemUI_InventoryMng.LoadSaveData));
            harmony.Patch(target, postfix: new HarmonyMethod(patch));

            // TryUse is hooked as a prefix rather than a postfix, so it runs before the game's
            // TryUse.
            target = AccessTools.Method(typeof(Oc.Item.UI.OcItemUI_HotkeyMng), nameof(Oc.Item.UI.OcItemUI_HotkeyMng.TryUse));
            patch = AccessTools.Method(typeof(Patch_OcItemUI_HotkeyMng), nameof(Patch_OcItemUI_HotkeyMng.TryUseCanceler));
            harmony.Patch(target,prefix: new HarmonyMethod(patch));

        }
    }

    /// <summary>
    /// One remembered hotkey slot: either an item plus the inventory list it came from, or type
    /// SKILL with a skillID; item entries keep skillID at -1.
    /// </summary>
    public class AssignHotKeyData
    {
        public Oc.Item.OcItem item;
        public AddPageHotbarInputObjectHelper.InventoryStackType inventoryStackType;
        public int skillID;
    }

    /// <summary>
    /// The Harmony patches reach this helper through the static instance, which InitData sets; the
    /// DoTake patch returns early while it is still null.
    /// </summary>
    public class AddPageHotbarInputObjectHelper : MonoBehaviour
    {
        public static AddPageHotbarInputObjectHelper instance;
        /// <summary>
        /// Row index into assignHotkeyDataList and index into hotBarPageInfoImageList.
        /// </summary>
        private int currentPage = 0;
        /// <summary>
        /// A null entry means that slot was empty on that page.
        /// </summary>
        public AssignHotKeyData[,] assignHotkeyDataList = new AssignHotKeyData[AddPageHotbar.PAGE_MAX, AddPageHotbar.PAGE_SLOT_MAX];
        /// <summary>
        /// Five cached views, added in InitData in enum order, so dataList[(int)stackType] picks
        /// the matching inventory list.
        /// </summary>
        private List<List<Mod_AddPageHotbarOneBoxData>> dataList;
        /// <summary>
        /// One indicator image per page, indexed by page number, so it needs an entry for every
        /// page that can be selected.
        /// </summary>
        public List<Image> hotBarPageInfoImageList = new List<Image>();
        /// <summary>
        /// One inventory cell: cellHashIndex is its position in its list and is the number saved as
        /// currentInventoryCellIndex. cellStackInBoxList holds the stacks inside the box and is
        /// null for equipment slots, whose item sits in cell.stack.
        /// </summary>
        public struct Mod_AddPageHotbarOneBoxData
        {
            public int nowPage;
            public int cellHashIndex;
            public List<Oc.Item.UI.OcItemStack_Inventory_Box.StackInBox> cellStackInBoxList;
            public Oc.Item.UI.OcItemUI_Cell cell;
            /// <summary>
            /// Marks the struct as unset with -1 and null, because a new struct would otherwise
            /// start with index 0, which is a real cell position.
            /// </summary>
            public void DataInit()
            {
                this.nowPage = -1;
                this.cellHashIndex = -1;
                this.cellStackInBoxList = null;
                this.cell = null;
            }
        }

        
        //Hotkey割当の検査用で使用しています
        public enum InventoryStackType
        {
            /// <summary>
            /// NowPageAssign starts from this value and keeps it when an item type matches no case.
            /// </summary>
            UNKNOWN = -1,
            /// <summary>
            /// Values 0 to 4 double as indices into dataList, so they must match the order InitData
            /// builds the lists in.
            /// </summary>
            EQUIPMENT = 0,
            BUILDING = 1,
            CONSUMPTION = 2,
            MATERIAL = 3,
            /// <summary>
            /// Appears only in save data. On load such an entry is stored as EQUIPMENT, so the slot
            /// search runs first again.
            /// </summary>
            EQUIPMENT_SLOT = 4,
            /// <summary>
            /// Has no dataList entry; the slot is rebuilt from skillID through the skill manager.
            /// </summary>
            SKILL = 5
        }
        //セーブ＆ロード用
        [SerializeField]
        public struct Mod_AddPageHotbarItemStackSaveData
        {
            public int currentPage;//割当時ページ
            public int currentHotkeySlotIndex;//割当スロット
            public int currentInventoryType;//割当したアイテムのinventoryタイプがなんであるか
            public int currentInventoryCellIndex;//割当したアイテムのセルキー
            public int currentInventoryCellStackIndex;//割当あたのスタックインボックスキー
            /// <summary>
            /// -1 for item entries, and in records made for empty slots.
            /// </summary>
            public int skillID;
        }

        [SerializeField]
        public struct Mod_AddPageHotbarItemStackListSaveData
        {
            /// <summary>
            /// Page shown again after loading.
            /// </summary>
            public int nowPage;
            /// <summary>
            /// Same shape as assignHotkeyDataList. Entries whose type and cell index are both -1
            /// stand for empty slots.
            /// </summary>
            public Mod_AddPageHotbarItemStackSaveData[,] itemStackList;
        }

        /// <summary>
        /// Builds the whole save record. NowPageAssign runs first so the page on screen is part of
        /// it; the other rows are already in the grid from earlier page switches.
        /// </summary>
        public Mod_AddPageHotbarItemStackListSaveData ConvertToSaveData()
        {
            //ページが変わった時仕様の場合NowPageAssignしてからじゃないと現在ページが入っているかわかりません
            NowPageAssign();
            Mod_AddPageHotbarItemStackListSaveData returnData = new Mod_AddPageHotbarItemStackListSaveData();
            //保存するので現在ページを
            returnData.nowPage = instance.currentPage;
            // Shaped like the grid so ConvertFromSaveData can read every [page, slot] pair back
            // directly.
            Mod_AddPageHotbarItemStackSaveData[,] array = new Mod_AddPageHotbarItemStackSaveData[assignHotkeyDataList.GetLength(0), assignHotkeyDataList.GetLength(1)];
            int x = assignHotkeyDataList.GetLength(0);
            int y = assignHotkeyDataList.GetLength(1);

            AssignHotKeyData itemStackData = null;
            for (int i = 0; i < x; i++)
            {
                for (int j = 0; j < y; j++)
                {
                    itemStackData = assignHotkeyDataList[i, j];
                    // An empty slot is saved as the all -1 record, which loading skips.
                    if (itemStackData == null)
                    {
                        //データに空きを検出

                        array[i, j] = CreateMod_AddPageHotbarItemStackSaveData();
                    }
                    else
                    {
                        // The item's position is looked up now. If the item can no longer be
                        // found, the record stays all -1 and the slot comes back empty after
                        // loading.
                        array[i, j] = SerchInventoryAndCreateSaveData(itemStackData.item
                            , itemStackData.inventoryStackType, i, j, itemStackData.skillID);
                    }


                }
            }

            returnData.itemStackList = array;

            return returnData;

        }

        //クラフトピアのインベントリクラスから取得したオブジェクトから情報をまとめてリストを返します
        public List<Mod_AddPageHotbarOneBoxData> CreateMod_AddPageHotbarOneBoxDataList_Inventory(string listMemberName)
        {
            List<Mod_AddPageHotbarOneBoxData> modifiedStackBoxList = new List<Mod_AddPageHotbarOneBoxData>();

            Oc.Item.UI.OcItemUI_Cell_List_Inventory list = Traverse.Create(SingletonMonoBehaviour<Oc.Item.UI.OcItemUI_InventoryMng>.Inst).Field(listMemberName).GetValue<Oc.Item.UI.OcItemUI_Cell_List_Inventory>();
            List<Oc.Item.UI.OcItemUI_Cell> OcItemUI_Cell_List_Inventory_list = Traverse.Create(list).Field("list").GetValue<List<Oc.Item.UI.OcItemUI_Cell>>();

            Mod_AddPageHotbarOneBoxData mod_ItemStackData;
            Oc.Item.UI.OcItemStack_Inventory_Box itemStackBox;
            // The loop counts up to list.Size, and i becomes cellHashIndex, so a cell's saved
            // index is simply its position in this list.
            for (int i = 0; i < list.Size; i++)
            {
                mod_ItemStackData = new Mod_AddPageHotbarOneBoxData();
                mod_ItemStackData.DataInit();
                mod_ItemStackData.cellHashIndex = i;

                itemStackBox = OcItemUI_Cell_List_Inventory_list[i].stack as Oc.Item.UI.OcItemStack_Inventory_Box;
                mod_ItemStackData.cellStackInBoxList = Traverse.Create(itemStackBox).Field("list").GetValue<List<Oc.Item.UI.OcItemStack_Inventory_Box.StackInBox>>();
                mod_ItemStackData.cell = OcItemUI_Cell_List_Inventory_list[i];
                modifiedStackBoxList.Add(mod_ItemStackData);
            }


            return modifiedStackBoxList;
        }

        /// <summary>
        /// Equipment slots hold a single stack each, so the entries keep cellStackInBoxList null
        /// and every search reads cell.stack instead.
        /// </summary>
        public List<Mod_AddPageHotbarOneBoxData> CreateMod_AddPageHotbarOneBoxDataList_Equip()
        {
            List<Mod_AddPageHotbarOneBoxData> modifiedStackBoxList = new List<Mod_AddPageHotbarOneBoxData>();

            Oc.Item.UI.OcItemUI_Equip_List list = Traverse.Create(SingletonMonoBehaviour<Oc.Item.UI.OcItemUI_EquipmentMng>.Inst).Field("equipmentList").GetValue<Oc.Item.UI.OcItemUI_Equip_List>();
            Oc.Item.UI.OcItemUI_EquipSlot[] OcItemUI_EquipSlot_list = Traverse.Create(list).Field("list").GetValue<Oc.Item.UI.OcItemUI_EquipSlot[]>();
            Mod_AddPageHotbarOneBoxData mod_ItemStackData;

            for (int i = 0; i < OcItemUI_EquipSlot_list.Length; i++)
            {
                mod_ItemStackData = new Mod_AddPageHotbarOneBoxData();
                mod_ItemStackData.DataInit();
                mod_ItemStackData.cellHashIndex = i;
                mod_ItemStackData.cellStackInBoxList = null;
                mod_ItemStackData.cell = OcItemUI_EquipSlot_list[i];
                modifiedStackBoxList.Add(mod_ItemStackData);
            }
            return modifiedStackBoxList;
        }

        /// <summary>
        /// Rebuilds the cached lists and resets the page to 0. The five Adds must stay in this
        /// order, because lookups everywhere index dataList with the InventoryStackType value: 0
        /// equipment, 1 building, 2 consumption, 3 material, 4 equipment slots.
        /// </summary>
        public void InitData()
        {
            instance = this;
            dataList =  new List<List<Mod_AddPageHotbarOneBoxData>>();
            currentPage = 0;

            //クラフトピアのインベントリから、取得して、アクセスする方法がでてこないClassと変数名前文字列を入力して、
            //直接アクセスしてクラスを取得、
            List<Mod_AddPageHotbarOneBoxData> mod_ItemStackDataList = CreateMod_AddPageHotbarOneBoxDataList_Inventory("equipmentList");
            this.dataList.Add(mod_ItemStackDataList);

            mod_ItemStackDataList = CreateMod_AddPageHotbarOneBoxDataList_Inventory("buildingList");
            this.dataList.Add(mod_ItemStackDataList);

            mod_ItemStackDataList = CreateMod_AddPageHotbarOneBoxDataList_Inventory("consumptionList");
            this.dataList.Add(mod_ItemStackDataList);

            mod_ItemStackDataList = CreateMod_AddPageHotbarOneBoxDataList_Inventory("materialList");
            this.dataList.Add(mod_ItemStackDataList);

            // Added last, so it lands at index 4, EQUIPMENT_SLOT.
            mod_ItemStackDataList = CreateMod_AddPageHotbarOneBoxDataList_Equip();
            this.dataList.Add(mod_ItemStackDataList);

        }

        /// <summary>
        /// Without saved data the hotbar is left as the game loaded it. Otherwise the hotbar is
        /// cleared before the saved pages are applied.
        /// </summary>
        public void LoadStart()
        {
            if (SingletonMonoBehaviour<Oc.OcSaveManager>.Inst.KeyExists(AddPageHotbar.saveDataKey))
            {
                HotkeyAllClear();
                ConvertFromSaveData();

            }
        }

        /// <summary>
        /// Turns saved numbers back into grid entries by indexing the cached lists. The inventory
        /// therefore needs the same layout as when it was saved. Example: type 2, cell 1, stack 2
        /// resolves to dataList[2][1].cellStackInBoxList[2].item.
        /// </summary>
        private void ConvertFromSaveData()
        {
            Mod_AddPageHotbarItemStackListSaveData loadData = SingletonMonoBehaviour<Oc.OcSaveManager>.Inst.Load<Mod_AddPageHotbarItemStackListSaveData>(AddPageHotbar.saveDataKey);

            Mod_AddPageHotbarItemStackSaveData tempSaveData;
            Mod_AddPageHotbarOneBoxData tempData;
            AssignHotKeyData tempAssignHotKeyData;

            for (int i = 0; i < AddPageHotbar.PAGE_MAX; i++)
            {
                for (int j = 0; j < AddPageHotbar.PAGE_SLOT_MAX; j++)
                {
                    tempSaveData = loadData.itemStackList[i, j];
                    if (tempSaveData.currentInventoryType == (int)InventoryStackType.SKILL)
                    {
                        assignHotkeyDataList[i, j] = tempAssignHotKeyData = new AssignHotKeyData();
                        
                        tempAssignHotKeyData.skillID = tempSaveData.skillID;
                        tempAssignHotKeyData.inventoryStackType = InventoryStackType.SKILL;
                        

                    }
                    else if (tempSaveData.currentInventoryCellIndex != -1)
                    {
                        tempData = dataList[tempSaveData.currentInventoryType][tempSaveData.currentInventoryCellIndex];
                        assignHotkeyDataList[i, j] = tempAssignHotKeyData = new AssignHotKeyData();
                        tempAssignHotKeyData.skillID = -1;
                        //装備スロットのアイテムはスロットから取得し、装備として登録する（切替時は装備スロットから先に検索される）
                        bool equipmentSlot = tempSaveData.currentInventoryType == (int)InventoryStackType.EQUIPMENT_SLOT;
                        // Example: type 4, cell 3 reads dataList[4][3].cell.stack.item and is
                        // stored as EQUIPMENT.
                        tempAssignHotKeyData.item = equipmentSlot ? tempData.cell.stack.item : tempData.cellStackInBoxList[tempSaveData.currentInventoryCellStackIndex].item;
                        tempAssignHotKeyData.inventoryStackType = equipmentSlot ? InventoryStackType.EQUIPMENT : (InventoryStackType)tempSaveData.currentInventoryType;
                        

                    }

                }
            }

            // currentPage is set before SelectHotkeyPage, so that call darkens and then highlights
            // the same page image. Passing firstLoad true skips NowPageAssign, which would
            // otherwise overwrite the loaded row with the just-cleared hotbar.
            AddPageHotbarInputObjectHelper.instance.currentPage = loadData.nowPage;
            SelectHotkeyPage(loadData.nowPage,true);

        }
        /// <summary>
        /// Rewritten every frame in Update before any page key is checked.
        /// </summary>
        public static bool pageControlKeyPressed = false;    // ctrlキーが現在押されているか
        /// <summary>
        /// Copies the live hotbar into the current page row. A slot linked to an inventory stack
        /// stores that item and a list type taken from its ItemType. A slot holding a skill stores
        /// the skill's Id. Anything else becomes null.
        /// </summary>
        private void NowPageAssign()
        {
            Oc.Item.UI.OcItemUI_Cell_Hotkey cellHotkey;

            // Declared outside the loop, so a slot whose ItemType matches no case keeps the type
            // chosen for an earlier slot in this call, or UNKNOWN if there was none.
            InventoryStackType currentStackType = InventoryStackType.UNKNOWN;

            for (int i = 0; i < SingletonMonoBehaviour<Oc.Item.UI.OcItemUI_HotkeyMng>.Inst.hotkeyList.Size; i++)
            {
                cellHotkey = SingletonMonoBehaviour<Oc.Item.UI.OcItemUI_HotkeyMng>.Inst.hotkeyList.GetCellHotkey(i);
                if (cellHotkey.AssignedStack != null && cellHotkey.AssignedStack.IsEmpty == false)
                {
                    this.assignHotkeyDataList[this.currentPage,i] = new AssignHotKeyData();
                    this.assignHotkeyDataList[this.currentPage,i].skillID = -1;
                    this.assignHotkeyDataList[this.currentPage, i].item = cellHotkey.AssignedStack.item;

                    switch (cellHotkey.AssignedStack.ItemData.ItemType)
                    {
                        case Oc.Item.ItemType.Equip:        
                            currentStackType = InventoryStackType.EQUIPMENT; 
                            break;
                        case Oc.Item.ItemType.Build:        
                            currentStackType = InventoryStackType.BUILDING; 
                            break;
                        case Oc.Item.ItemType.Consumption:  
                            currentStackType = InventoryStackType.CONSUMPTION; 
                            break;
                        case Oc.Item.ItemType.Material:     
                            currentStackType = InventoryStackType.MATERIAL; 
                            break;
                        default: 
                            Debug.Log("不明なデータを検出"); 
                            break;
                    }
                    this.assignHotkeyDataList[this.currentPage,i].inventoryStackType = currentStackType;
                }
                else if (cellHotkey.stack.IsEmpty == false && Oc.Item.StItemCategory.IsSkill(cellHotkey.stack.ItemData))
                {
                    this.assignHotkeyDataList[this.currentPage, i] = new AssignHotKeyData();
                    this.assignHotkeyDataList[this.currentPage, i].skillID = cellHotkey.stack.ItemData.Id;
                    this.assignHotkeyDataList[this.currentPage,i].inventoryStackType = InventoryStackType.SKILL;
                }
                else
                {
                    assignHotkeyDataList[this.currentPage, i] = null;
                }

            }
        }

        /// <summary>
        /// The order matters. The old page is recorded before HotkeyAllClear, otherwise it would be
        /// saved as empty. currentPage changes between the two animations, so the old page's image
        /// dims and the new one's lights up. Then each remembered slot is refilled.
        /// </summary>
        private void SelectHotkeyPage(int page,bool firstLoad = false)
        {
            //変更したいページが現在のページと違い　かつ　初回読み込みでない場合処理を行う。
            if (currentPage == page && firstLoad == false) return;
            
            //初回読み込みの場合取得等の必要がないため
            if (firstLoad == false)
            {
                //何らかのEvent魔法が発動し、スロットから登録中のアイテムを削除した場合死にます
                NowPageAssign();
            }

            HotkeyAllClear();
            DoTweenImageAnimationBlack(hotBarPageInfoImageList[currentPage]);
            currentPage = page;
            DoTweenImageAnimationYellow(hotBarPageInfoImageList[currentPage]);

            Oc.Item.OcItem targetItem;
            int skillID;
            AssignHotKeyData assignHotkeyData;
            for (int i = 0; i < SingletonMonoBehaviour<Oc.Item.UI.OcItemUI_HotkeyMng>.Inst.hotkeyList.Size; i++)
            {

                // Empty slots on the target page are simply left cleared.
                assignHotkeyData = this.assignHotkeyDataList[currentPage, i];
                if (assignHotkeyData == null)
                {
                    continue;
                }
                
                targetItem = this.assignHotkeyDataList[currentPage, i].item;
                skillID = this.assignHotkeyDataList[currentPage,i].skillID;
                //登録にアイテムidとスキルどっちももってない＝空
                if (targetItem == null && skillID == -1)
                {
                    this.assignHotkeyDataList[currentPage,i] = null;
                    continue;

                }

                // The slot index i is the hotbar position, and the same index is used as the grid
                // column.
                SerchInventoryDoAssignStack(i, targetItem, assignHotkeyDataList[currentPage, i].inventoryStackType,skillID);


            }
        }

        /// <summary>
        /// Empties every hotbar slot but leaves the page grid untouched. Skill slots hold the skill
        /// in their own stack, so it is overwritten with the empty item data. Item slots are linked
        /// to an inventory stack, which is asked to drop its hotkey.
        /// </summary>
        private void HotkeyAllClear()
        {
            Oc.Item.UI.OcItemUI_Cell_Hotkey cellHotkey;
            for (int i = 0; i < SingletonMonoBehaviour<Oc.Item.UI.OcItemUI_HotkeyMng>.Inst.hotkeyList.Size; i++)
            {
                cellHotkey = SingletonMonoBehaviour<Oc.Item.UI.OcItemUI_HotkeyMng>.Inst.hotkeyList.GetCellHotkey(i);
                if (Oc.Item.StItemCategory.IsSkill(cellHotkey.stack.ItemData))
                {
                    cellHotkey.stack.SetItem(SingletonMonoBehaviour<Oc.Item.OcItemDataMng>.Inst.EmptyData);
                }
                

                if (cellHotkey.AssignedStack == null)
                {
                    continue;
                }
                else
                {
                    cellHotkey.AssignedStack.TryClearHotkey();
                }

            }
        }

        /// <summary>
        /// Puts the remembered item or skill back into one hotbar slot. Items are matched with ==
        /// against the cached inventory views, and the first match wins. If nothing matches, the
        /// slot stays empty.
        /// </summary>
        public void SerchInventoryDoAssignStack(int hotkeySlot,Oc.Item.OcItem targetItem,InventoryStackType stackType,int skillID)
        {

            if (stackType == InventoryStackType.SKILL)
            {
                // A skill is rebuilt from its Id: the skill's own item stack is taken into the
                // slot's hotkey stack.
                Oc.Skills.OcSkill skill = SingletonMonoBehaviour<Oc.Skills.OcSkillManager>.Inst.GetSkill(skillID);
                SingletonMonoBehaviour<Oc.Item.UI.OcItemUI_HotkeyMng>.Inst.hotkeyList.GetCellHotkey(hotkeySlot).stackAsHK.TryTakeAll(skill.itemStack);
                return;
            }

            //装備・建築の場合は先に装備スロットから検索して登録する
            if (stackType == InventoryStackType.EQUIPMENT || stackType == InventoryStackType.BUILDING)
            {
                // An equipped item sits in an equipment slot rather than a box, so the slots are
                // searched first for equipment and building items.
                foreach (var inventoryCell in dataList[(int)InventoryStackType.EQUIPMENT_SLOT])
                {
                    if (inventoryCell.cell.stack.item != null && (inventoryCell.cell.stack.IsEmpty == false
                        && inventoryCell.cell.stack.item == targetItem))
                    {
                        SingletonMonoBehaviour<Oc.Item.UI.OcItemUI_HotkeyMng>.Inst.hotkeyList.GetCellHotkey(hotkeySlot).stackAsHK.DoAssignStack(inventoryCell.cell.stack);
                        return;
                    }
                }
            }

            // In this class, equipment-slot entries reach here as EQUIPMENT, never as
            // EQUIPMENT_SLOT. This matters because the EQUIPMENT_SLOT list has a null
            // cellStackInBoxList and its boxes could not be walked here.
            foreach (var inventoryCell in dataList[(int)stackType])
            {
                foreach (var stacksb in inventoryCell.cellStackInBoxList)
                {
                    if (stacksb.item != null && (stacksb.IsEmpty == false
                        && stacksb.item == targetItem))
                    {
                        SingletonMonoBehaviour<Oc.Item.UI.OcItemUI_HotkeyMng>.Inst.hotkeyList.GetCellHotkey(hotkeySlot).stackAsHK.DoAssignStack(stacksb);
                        return;
                    }
                }
            }


        }
        /// <summary>
        /// The all -1 record stands for an empty slot. ConvertFromSaveData skips it because its
        /// cell index is -1.
        /// </summary>
        public Mod_AddPageHotbarItemStackSaveData CreateMod_AddPageHotbarItemStackSaveData()
        {
            return new Mod_AddPageHotbarItemStackSaveData
            {
                currentInventoryCellIndex = -1,
                currentInventoryCellStackIndex = -1,
                currentInventoryType = -1,
                currentPage = -1,
                currentHotkeySlotIndex = -1,
                skillID = -1
            };
        }
        /// <summary>
        /// Uses the same search order as SerchInventoryDoAssignStack, so the saved indices point at
        /// the stack a later load will find. Example: an item in the third stack of the second
        /// consumption cell gives type 2, cell 1, stack 2. If nothing matches, the all -1 record is
        /// returned.
        /// </summary>
        public Mod_AddPageHotbarItemStackSaveData SerchInventoryAndCreateSaveData(Oc.Item.OcItem targetItem, InventoryStackType stackType,int hotKeyPage,int hotKeySlotIndex,int skillID = -1)
        {
            Mod_AddPageHotbarItemStackSaveData saveData = CreateMod_AddPageHotbarItemStackSaveData();
            if (stackType == InventoryStackType.SKILL)
            {
                saveData.currentInventoryCellIndex = -1;
                saveData.currentInventoryCellStackIndex = -1;
                saveData.currentInventoryType = (int)InventoryStackType.SKILL;
                saveData.skillID = skillID;
                saveData.currentHotkeySlotIndex = hotKeySlotIndex;
                saveData.currentPage = hotKeyPage;
                return saveData;
            }

            //装備・建築の場合は先に装備スロットから検索する
            int cellHashIndex = 0;
            int stackBoxIndex;
            if (stackType == InventoryStackType.EQUIPMENT || stackType == InventoryStackType.BUILDING)
            {
                stackBoxIndex = 0;
                foreach (var inventoryCell in dataList[(int)InventoryStackType.EQUIPMENT_SLOT])
                {
                    if (inventoryCell.cell.stack.item != null && (inventoryCell.cell.stack.IsEmpty == false
                        && inventoryCell.cell.stack.item == targetItem))
                    {
                        saveData.skillID = -1;
                        saveData.currentInventoryType = (int)InventoryStackType.EQUIPMENT_SLOT;
                        // For an equipment slot, the cell index is the slot position and there is
                        // no stack index; loading reads cell.stack directly.
                        saveData.currentInventoryCellIndex = stackBoxIndex;
                        saveData.currentInventoryCellStackIndex = -1;
                        saveData.currentPage = hotKeyPage;
                        saveData.currentHotkeySlotIndex = hotKeySlotIndex;
                        return saveData;
                    }
                    stackBoxIndex++;
                }
            }

            cellHashIndex = 0;
            foreach (var inventoryCell in dataList[(int)stackType])
            {
                stackBoxIndex = 0;
                foreach (var stacksb in inventoryCell.cellStackInBoxList)
                {
                    if (stacksb.item != null && (stacksb.IsEmpty == false
                        && stacksb.item == targetItem))
                    {
                        saveData.skillID = -1;
                        saveData.currentInventoryType = (int)stackType;
                        saveData.currentInventoryCellIndex = cellHashIndex;
                        saveData.currentInventoryCellStackIndex = stackBoxIndex;
                        saveData.currentPage = hotKeyPage;
                        saveData.currentHotkeySlotIndex = hotKeySlotIndex;
                        return saveData;
                    }
                    stackBoxIndex++;
                }
                cellHashIndex++;
            }
            return saveData;
        }

        /// <summary>
        /// A page can change only while a Ctrl key is held. The else-if chain allows at most one
        /// page switch per frame, and digit keys 1 to 6 map to pages 0 to 5.
        /// </summary>
        private void Update()
        {
            // Ctrl(左右どちらか)キーが押されているか判定
            pageControlKeyPressed = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);

            // Ctrlが押されているか
            if (!pageControlKeyPressed) return;
            if (Input.GetKeyDown(KeyCode.Alpha1)) { SelectHotkeyPage(0); }
            else if (Input.GetKeyDown(KeyCode.Alpha2)) { SelectHotkeyPage(1); }
            else if (Input.GetKeyDown(KeyCode.Alpha3)) { SelectHotkeyPage(2); }
            else if (Input.GetKeyDown(KeyCode.Alpha4)) { SelectHotkeyPage(3); }
            else if (Input.GetKeyDown(KeyCode.Alpha5)) { SelectHotkeyPage(4); }
            else if (Input.GetKeyDown(KeyCode.Alpha6)) { SelectHotkeyPage(5); }

        }


        /// <summary>
        /// Fades the image to half-transparent yellow over 0.2 s while the scale jumps to 1.2 in
        /// the first 0.067 s. The two appended scale steps start after the whole 0.2 s fade: 0.8 by
        /// 0.267 s, then 1.0 by 0.333 s.
        /// </summary>
        public void DoTweenImageAnimationYellow(Image targetImage)
        {

            // アニメーションにかかる時間
            float animationTime = 0.2f;
            Sequence sequence = DOTween.Sequence();

            sequence.Append(targetImage.DOColor(new Color(1f, 1f, 0f, 0.5f), animationTime));
            sequence.Join(targetImage.transform.DOScale(1.2f, animationTime / 3f))
                .Append(targetImage.transform.DOScale(0.8f, animationTime / 3f))
                .Append(targetImage.transform.DOScale(1.0f, animationTime / 3f));
        }

        /// <summary>
        /// Same timing as the yellow animation but fades to half-transparent black.
        /// SelectHotkeyPage uses it for the page being left.
        /// </summary>
        public void DoTweenImageAnimationBlack(Image targetImage)
        {

            // アニメーションにかかる時間
            float animationTime = 0.2f;
            Sequence sequence = DOTween.Sequence();

            sequence.Append(targetImage.DOColor(new Color(0f, 0f, 0f, 0.5f), animationTime));
            sequence.Join(targetImage.transform.DOScale(1.2f, animationTime / 3f))
                .Append(targetImage.transform.DOScale(0.8f, animationTime / 3f))
                .Append(targetImage.transform.DOScale(1.0f, animationTime / 3f));
        }

    }
}
